using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// SMS templates and the user groups that receive them.
/// </summary>
public class SMSNotification
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>Every user group (groupId, groupName) with status 1 when it receives the template, else 0.</summary>
    public DataSet selectUserGroupForSMS(int templateId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectUserGroupForSMS", templateId);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>The template's receiver rows (UsergroupId, Status).</summary>
    public DataSet SelectReceiversDetails(int templateId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectSMSReceiversDetails", templateId);
        return DBCon.ExecuteDataSet(cmd);
    }
}
