using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Employee data: reporting persons, swipe cards, the places of addresses, the folders the imports read.
/// </summary>
public class EmployeeEventData
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>
    /// The employees who may be reporting persons for the job title: those holding the title it reports to.
    /// </summary>
    public DataSet SelectReportingPerson(int designationId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectReportingPerson", designationId);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>
    /// How many other employees hold the swipe card: all of them on "Add", all but the one being modified
    /// (AutoID) on "Modify".
    /// </summary>
    public int CheckDuplicateEmployeeSwipeCardAddupdate(string swipeCard, string empAutoId, string type)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_CheckDuplicateSwipeCard", swipeCard, Convert.ToInt32(empAutoId), type);
        return Convert.ToInt32(DBCon.ExecuteDataSet(cmd).Tables[0].Rows[0][0]);
    }

    /// <summary>The countries (ID, Title).</summary>
    public DataSet SelectCountries()
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectCountry", "");
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>The states of the country (ID, Title).</summary>
    public DataSet SelectStates(int countryId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectStates", countryId);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>The cities of the state (ID, Title).</summary>
    public DataSet SelectCities(int stateId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectCities", stateId);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>The folder paths in force (EmployeeFolderPath, LeaveFolderPath, OndutyFolderPath, AttendanceData).</summary>
    public DataSet GetFolderPathDetails()
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectFolderPath");
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>Saves the folder paths of the employee master, approved on duty, approved leave and attendance data.</summary>
    public void InsertFolderPath(string employeeFolderPath, string ondutyFolderPath, string leaveFolderPath, string attendanceData, int createdBy)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_InsertFolderPath", employeeFolderPath, ondutyFolderPath, leaveFolderPath, attendanceData, createdBy);
        DBCon.ExecuteNonQuery(cmd);
    }

    /// <summary>The dashboard's filters, handed to BusinessAccessLayer.Dashboard: the connection string's name,
    /// the employee code an individual user is limited to ('' for all), the levels (a comma list), the shift
    /// (0 all) and the date (yyyy-MM-dd).</summary>
    public string ConnectionDB { get; set; } = "DBConnection";
    public string LoginEmployeeId { get; set; }
    public string LevelId { get; set; }
    public string SelectedShift { get; set; }
    public string From_Date { get; set; }

    /// <summary>Records the sign-out time of the user of this employee code (or user name).</summary>
    public void InsertUpdateLastLogout(string employeeId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_InsertUpdateLastLogout", employeeId);
        DBCon.ExecuteNonQuery(cmd);
    }
}
