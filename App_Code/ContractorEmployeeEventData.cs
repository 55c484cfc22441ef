using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// The employees a contractor adds, changes and sets inactive; each call touches only that contractor's.
/// </summary>
public class ContractorEmployeeEventData
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>
    /// Adds an employee of the contractor; answers its id as NewEmployeeId. A code in use is refused with
    /// an error that says "Duplicate".
    /// </summary>
    public DataSet AddEmployee(int contractorId, string employeeCode, string firstName, int designationId,
        DateTime dateOfJoining, string phone, int createdBy)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_InsertContractorEmployee", contractorId, employeeCode,
            firstName, designationId, dateOfJoining, phone, createdBy);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>Changes the employee's name, job title, phone, e-mail (blank keeps it) and date of joining.</summary>
    public void UpdateEmployee(int contractorId, int employeeId, string firstName, int designationId, string phone,
        string email, DateTime dateOfJoining, long modifiedBy)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_UpdateContractorEmployee", contractorId, employeeId,
            firstName, designationId, phone, email, dateOfJoining, modifiedBy);
        DBCon.ExecuteNonQuery(cmd);
    }

    /// <summary>Sets the employee inactive.</summary>
    public void SetEmployeeInactive(int contractorId, int employeeId, int modifiedBy)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SetContractorEmployeeInactive", contractorId, employeeId, modifiedBy);
        DBCon.ExecuteNonQuery(cmd);
    }
}
