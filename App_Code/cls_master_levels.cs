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
}
