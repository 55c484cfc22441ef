using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Employee types, each of an employee category, and the contractors that employees work for.
/// </summary>
public class TypeEventData
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>
    /// The contractor's details (name, code, e-mail, mobile, address and places, GST number) for its edit
    /// form. Contractors are not kept per project here, so the project id does not limit them.
    /// </summary>
    public DataSet GetContractorEditDetails(int contractorId, string projectId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectContractorEditDetails", contractorId);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>Saves the contractor's code, name, contact details, address, places and GST number.</summary>
    public void UpdateContractor(string name, string code, string email, string mobile, string street1, string street2,
        int cityId, int stateId, int countryId, string district, string gstNumber, string postalCode, int contractorId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_UpdateContractor", name, code, email, mobile, street1, street2,
            cityId, stateId, countryId, district, gstNumber, postalCode, contractorId);
        DBCon.ExecuteNonQuery(cmd);
    }

    /// <summary>The employee types of the category that bear the name (a row when it is taken).</summary>
    public DataSet CheckDuplicate(string mode, string typeName, int categoryId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_CheckDuplicateEmployeeType", mode, typeName, categoryId);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>Adds an employee type (mode "I") to the category.</summary>
    public void InsertUpdate(string mode, string typeName, string createdBy, int categoryId, bool isFlexible, int isDisplayMyProfile, int maxAllowedWorkingDays)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_InsertUpdateEmployeeType", mode, typeName, createdBy, categoryId, isFlexible, isDisplayMyProfile, maxAllowedWorkingDays);
        DBCon.ExecuteNonQuery(cmd);
    }
}
