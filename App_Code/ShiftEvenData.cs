using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Shift data.
/// </summary>
public class ShiftEvenData
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>
    /// The shifts (Shift_Id, Shift_Name, Shift_ShortName; NOS is "no shift") of every level and of the levels
    /// the group's level rights allow. The group name and the last value are not needed for that.
    /// </summary>
    public DataSet SelectShift(string userGroupName, string levelRights, int shiftId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectShift", levelRights);
        return DBCon.ExecuteDataSet(cmd);
    }
}
