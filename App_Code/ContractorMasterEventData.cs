using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// A contractor's employees and the audit log of what the contractor changes on them.
/// </summary>
public class ContractorMasterEventData
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>The contractor's employees (id, code, first name, InActive_Status), inactive ones included.</summary>
    public DataSet GetEmployeeList(int contractorId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectContractorEmployees", contractorId);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>Logs a change (ADD, MODIFY, INACTIVE) of one field of the employee, from the given address.</summary>
    public void SaveAuditLog(int contractorId, int employeeId, string action, string fieldName, string oldValue,
        string newValue, string ipAddress)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_InsertContractorAuditLog", contractorId, employeeId, action,
            fieldName, oldValue, newValue, ipAddress);
        DBCon.ExecuteNonQuery(cmd);
    }
}
