using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// User groups and their rights: the group's settings, its organisation levels and what its dashboard shows.
/// </summary>
public class userRightsEventData
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>The name of the user group ("" when there is none).</summary>
    public string selectUserGroupName(int groupId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectUserGroupName", groupId);
        DataSet ds = DBCon.ExecuteDataSet(cmd);
        return ds.Tables[0].Rows.Count > 0 ? Convert.ToString(ds.Tables[0].Rows[0][0]) : string.Empty;
    }

    /// <summary>
    /// Saves a user group ("U": the group of the id): its name, whether it is one of individual users,
    /// special rights, reports based on reporting-to mapping, leave approval for past days. The fourth value
    /// (0 from the edit page) is not kept.
    /// </summary>
    public void insertUserGroup(string mode, int groupId, string groupName, int reserved, int individualUsers, int hasSpecialRights,
        string empAutoId, DateTime modifiedDate, int reportsBasedOn, int allowLeaveApprovalPastEntry)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_InsertUserGroup", mode, groupId, groupName, individualUsers, hasSpecialRights,
            empAutoId, modifiedDate, reportsBasedOn, allowLeaveApprovalPastEntry);
        DBCon.ExecuteNonQuery(cmd);
    }

    /// <summary>
    /// The group's dashboard rights: the attendance, approval and exception figures with the group's ViewPrev,
    /// then its display flags (Dash, Grid, Chart), then its name.
    /// </summary>
    public DataSet SelectDashboardRights(int groupId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectDashboardRights", groupId);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>Saves whether the group (by name) sees the figure, and how its dashboard shows figures.</summary>
    public void InsertDashboardRightDetails(string groupName, int dataId, int dash, int grid, int chart, int empAutoId, int viewPrev)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_InsertDashboardRightDetails", groupName, dataId, dash, grid, chart, empAutoId, viewPrev);
        DBCon.ExecuteNonQuery(cmd);
    }

    /// <summary>The group's level rights (LevelId: a comma list of level ids; no row: every level).</summary>
    public DataSet SelectLevelRights(int userGroupId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectLevelRights", userGroupId);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>
    /// Each dashboard figure (DataId, BoardName, BoardChildName) with the group's rights on it: ViewPrev (sees
    /// it) and Dash, Grid, Chart (the displays its board offers), 1 or 0.
    /// </summary>
    public DataSet SelectGroupDashboardRights(int userGroupId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectGroupDashboardRights", userGroupId);
        return DBCon.ExecuteDataSet(cmd);
    }
}
