using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Organisation level data: the time zones of the levels.
/// </summary>
public class org_levelsEventData
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>
    /// The time zone of the employee's level (TimezoneId, TimeZoneName, TimeZoneDesc and the HoursToBeAdded and
    /// MinToBeAdded to UTC); no row when the level has none.
    /// </summary>
    public DataSet GetUTCTimeZoneEmployeeCheck(string employeeId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_GetUTCTimeZoneEmployeeCheck", employeeId);
        return DBCon.ExecuteDataSet(cmd);
    }
}
