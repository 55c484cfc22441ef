using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Helpers the reports share.
/// </summary>
public class Rpt_Common
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>
    /// The ids (a comma list) of the levels under the parent level (0: from the top) that the level rights
    /// allow: '' when that is every level, '-1' when it is none.
    /// </summary>
    public string getNodes(int parentLevelId, string levelRights)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_GetNodes", parentLevelId, levelRights);
        return Convert.ToString(DBCon.ExecuteDataSet(cmd).Tables[0].Rows[0][0]);
    }
}
