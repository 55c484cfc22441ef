using System.Collections;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Payroll configuration: conveyance allowance policies.
/// </summary>
public class PayrollConfigurationEventData
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>
    /// The conveyance policy's details (company, name, categories, types, gender, limit, amount or
    /// percentage) for the values @Type, @Policy_Id and @UserGroupName.
    /// </summary>
    public DataSet SelectConveyancePolicyDetails(Hashtable values)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectConveyancePolicyDetails", values["@Type"], values["@Policy_Id"], values["@UserGroupName"]);
        return DBCon.ExecuteDataSet(cmd);
    }
}
