using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// The entrances (the places where the devices stand).
/// </summary>
public class EntranceEventData
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>Every entrance, deleted ones included (IsDeleted), for the entrance grid.</summary>
    public DataSet SelectEntrances()
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectEntrance");
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>
    /// Marks the entrances of the comma list deleted ("TemporaryDelete"), not deleted ("Restore"), or
    /// removes them ("PermanentDelete").
    /// </summary>
    public void deleteEntrances(string mode, string entranceIds, int empAutoId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_DeleteEntrances", mode, entranceIds, empAutoId);
        DBCon.ExecuteNonQuery(cmd);
    }

    /// <summary>How many entrances in use have the name of this deleted one, which restoring it would repeat.</summary>
    public int CheckRestoreEntrance(int entranceId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_CheckRestoreEntrance", entranceId);
        return Convert.ToInt32(DBCon.ExecuteDataSet(cmd).Tables[0].Rows[0][0]);
    }

    /// <summary>How many devices stand at the entrance, which keep it from being deleted.</summary>
    public int CheckEntrance_Delete(int entranceId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_CheckEntranceDelete", entranceId);
        return Convert.ToInt32(DBCon.ExecuteDataSet(cmd).Tables[0].Rows[0][0]);
    }
}
