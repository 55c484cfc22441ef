using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// The page rights of user groups.
/// </summary>
public class Cls_CheckUser
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>
    /// The rights (addPrv, viewPrv, modifyPrv, deletePrv) of the group on the page; no row when the group
    /// has no right on it, or when the named right (e.g. "addPrv") is not granted. An empty right name
    /// asks for any right.
    /// </summary>
    public DataSet checkRights(int pageId, int userGroupId, string rightName)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_CheckRights", pageId, userGroupId, rightName);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>
    /// 1 or more when the group is one of individual (self-service) users, who see only their own data.
    /// </summary>
    public int CheckIndividualUser(string userGroupName)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_CheckIndividualUser", userGroupName);
        DataSet ds = DBCon.ExecuteDataSet(cmd);
        return ds.Tables[0].Rows.Count > 0 ? Convert.ToInt32(ds.Tables[0].Rows[0][0]) : 0;
    }
}
