using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// The rights of user groups: their organisation levels and their dashboard.
/// </summary>
public class userRightsEventData
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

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
