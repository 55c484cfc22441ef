using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Employee types, each of an employee category.
/// </summary>
public class TypeEventData
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>The employee types of the category that bear the name (a row when it is taken).</summary>
    public DataSet CheckDuplicate(string mode, string typeName, int categoryId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_CheckDuplicateEmployeeType", mode, typeName, categoryId);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>Adds an employee type (mode "I") to the category.</summary>
    public void InsertUpdate(string mode, string typeName, string createdBy, int categoryId, bool isFlexible, int isDisplayMyProfile, int maxAllowedWorkingDays)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_InsertUpdateEmployeeType", mode, typeName, createdBy, categoryId, isFlexible, isDisplayMyProfile, maxAllowedWorkingDays);
        DBCon.ExecuteNonQuery(cmd);
    }
}
