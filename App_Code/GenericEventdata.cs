using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// General masters: grades, states and countries.
/// </summary>
public class GenericEventdata
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>The grade (Grade_Name, Grade_Level) by its id.</summary>
    public DataSet Getgrade(int gradeId, string listName)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectGrade", gradeId, listName);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>How many other grades bear the name.</summary>
    public int CheckGradeName_Updates(int gradeId, string gradeName)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_CheckGradeName_Updates", gradeId, gradeName);
        return Convert.ToInt32(DBCon.ExecuteDataSet(cmd).Tables[0].Rows[0][0]);
    }

    /// <summary>Changes the grade's name and level.</summary>
    public void UpdateGrade(int gradeId, string gradeName, int gradeLevel, int modifiedBy)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_UpdateGrade", gradeId, gradeName, gradeLevel, modifiedBy);
        DBCon.ExecuteNonQuery(cmd);
    }

    /// <summary>The state (state, countryID) by its id.</summary>
    public DataSet Getstate(int stateId, string userGroupName)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectState", stateId, userGroupName);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>The countries (ID, country) by name.</summary>
    public DataSet Getcountries(string type)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectCountry", type);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>
    /// How many other places of the kind (2: states of the country) bear the name: on insert ("I") all of
    /// them, else all but the one being modified.
    /// </summary>
    public int CheckStateCityInsertUpdate(string mode, int id, string name, int parentId, int kind)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_CheckStateCityInsertUpdate", mode, id, name, parentId, kind);
        return Convert.ToInt32(DBCon.ExecuteDataSet(cmd).Tables[0].Rows[0][0]);
    }

    /// <summary>Changes the state's name and country.</summary>
    public void Updatestate(int stateId, string stateName, int countryId, int modifiedBy)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_UpdateState", stateId, stateName, countryId, modifiedBy);
        DBCon.ExecuteNonQuery(cmd);
    }
}
