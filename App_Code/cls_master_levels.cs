using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// The organisation levels (company, branch, department ...), each under a parent level.
/// </summary>
public class cls_master_levels
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>The levels directly under the given level (0: the top levels).</summary>
    public DataSet getLevel(int parentLevelId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectLevel", parentLevelId);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>
    /// The levels (Level_Id, Level_Name, Parent_Level_Id) under the parent level (0: all) that the level rights
    /// allow. The level id and group name are not needed for that.
    /// </summary>
    public DataSet getOrgLevelUpdated(int parentLevelId, string levelRights, int levelId, string userGroupName)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectOrgLevels", parentLevelId, levelRights);
        return DBCon.ExecuteDataSet(cmd);
    }
}
