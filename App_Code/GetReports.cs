using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// The reports' data. Each takes the filters its report offers: dates (yyyy-MM-dd), employee code ('' for all;
/// several separated by ~), shift (0 all), employee name, levels (the comma list of Rpt_Common.getNodes),
/// category, type and designation (0 all), user group, grade levels, swipe card, parent level, gender (Both) and
/// the auto id of the employee whose reportees a group sees (0 everyone). A dashboard figure is the number of
/// rows of its report for the same date and shift. A few values the callers pass are no filter and are not
/// sent on: the dashboard's flag, the monthly report's loading version, minimum hours and sub-total option, and
/// the late and early reports' normal option.
/// </summary>
public class GetReports
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    private DataSet Run(string procedureName, params object[] values)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand(procedureName, values);
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>Runs the procedure with the parameters named in the table (e.g. "@FromDate").</summary>
    public DataSet GetDatSet(string procedureName, Hashtable parameters)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand(procedureName);
        foreach (DictionaryEntry entry in parameters)
        {
            DbParameter parameter = cmd.CreateParameter();
            parameter.ParameterName = Convert.ToString(entry.Key);
            parameter.Value = entry.Value;
            cmd.Parameters.Add(parameter);
        }
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>Absences: absentType 1 the first half of the day, 2 the second, 3 either; contAbsentDays above 1
    /// keeps only the days that close a run of that many absent days.</summary>
    public DataSet SelectAbsent(string fromDate, string toDate, string empId, int shift, string empName, string level, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, int absentType, long empAutoId, int dashboard, int contAbsentDays)
    {
        return Run("Proc_TA_RptAbsent", fromDate, toDate, empId, empName, shift, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId, absentType, contAbsentDays);
    }

    /// <summary>Leave requests in the date range of the leave type ("All" or an id) and status.</summary>
    public DataSet SelectLeave(string fromDate, string toDate, string empId, int shift, string empName, string level, string leaveType, string status, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, int empAutoId)
    {
        return Run("Proc_TA_RptLeave", fromDate, toDate, empId, empName, shift, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId, leaveType, status);
    }

    /// <summary>The daily results the customer's (package 161) monthly report lists: the present ones when
    /// presentOnly is 1.</summary>
    public DataSet SelectMonthlyAttendance_Torveza(string empName, string fromDate, string toDate, string minWorkHours, string level, string empId, int category, int type, string userGroupName, string gradeLevel, string swipeCard, short parentLevelId, int designation, string gender, int shift, int loadingVersion, long empAutoId, int presentOnly, int subTotal)
    {
        return SelectMonthlyAttendanceReport("Proc_TA_RptMonthlyAttendance", empName, fromDate, toDate, minWorkHours, level, empId, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, shift, loadingVersion, empAutoId, presentOnly, subTotal);
    }

    /// <summary>The daily results in the date range from the named procedure: the present ones when presentOnly
    /// is 1, else all (FIRSTSESSION holds the attendance of the first half of the day).</summary>
    public DataSet SelectMonthlyAttendanceReport(string procedureName, string empName, string fromDate, string toDate, string minWorkHours, string level, string empId, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, int shift, int loadingVersion, long empAutoId, int presentOnly, int subTotal)
    {
        return Run(procedureName, fromDate, toDate, empId, empName, shift, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId, presentOnly);
    }

    /// <summary>Days with late minutes.</summary>
    public DataSet SelectLateInstanceReport(string empId, string level, string fromDate, string toDate, string empName, int shift, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, long empAutoId, int dashboard, string normal)
    {
        return Run("Proc_TA_RptLateEntry", fromDate, toDate, empId, empName, shift, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId);
    }

    /// <summary>Days present with no late minutes.</summary>
    public DataSet SelectPunctuality(string fromDate, string toDate, string empId, int shift, string empName, string level, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, long empAutoId, int dashboard)
    {
        return Run("Proc_TA_RptPunctuality", fromDate, toDate, empId, empName, shift, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId);
    }

    /// <summary>Days with early exit minutes.</summary>
    public DataSet SelectEarlyOutReportNew(string fromDate, string toDate, string empId, int shift, string empName, string level, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, int dashboard, string normal, int empAutoId)
    {
        return Run("Proc_TA_RptEarlyExit", fromDate, toDate, empId, empName, shift, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId);
    }

    /// <summary>On-duty requests in the date range with the status.</summary>
    public DataSet SelectOnDutyEntryReport(string empId, string empName, string fromDate, string toDate, string level, int category, int type, string userGroupName, string gradeLevel, string status, string swipeCard, int parentLevelId, int designation, string gender, int empAutoId)
    {
        return Run("Proc_TA_RptOnDutyEntry", fromDate, toDate, empId, empName, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId, status);
    }

    /// <summary>The days in the range on which an active employee has no shift allocated.</summary>
    public DataSet SelectNotAllocationReport(string fromDate, string toDate, string empName, string level, string empId, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, long empAutoId)
    {
        return Run("Proc_TA_RptShiftNotAllocated", fromDate, toDate, empId, empName, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId);
    }

    /// <summary>Over time of the sanction type (OverTime) on days in the range with the status.</summary>
    public DataSet SelectOverTime(string fromDate, string toDate, string empId, int shift, string empName, string level, int category, int type, string userGroupName, string gradeLevel, string status, string swipeCard, int parentLevelId, int designation, string gender, string sanctionType, int empAutoId)
    {
        return Run("Proc_TA_RptOverTime", fromDate, toDate, empId, empName, shift, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId, status, sanctionType);
    }

    /// <summary>Days with an in swipe and no out swipe, or the reverse.</summary>
    public DataSet SelectDiscrepancy(string fromDate, string toDate, string empId, int shift, string empName, string level, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, int empAutoId, int dashboard)
    {
        return Run("Proc_TA_RptDiscrepancy", fromDate, toDate, empId, empName, shift, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId);
    }

    /// <summary>Swipes in the date range: processType 1 those already processed, 2 those not yet, else all;
    /// deviceId '' for every device.</summary>
    public DataSet RawData(string fromDate, string toDate, string empId, string empName, string userGroupName, int parentLevelId, int category, int type, int designation, string gender, int processType, int empAutoId, string deviceId)
    {
        return Run("Proc_TA_RptRawData", fromDate, toDate, empId, empName, userGroupName, parentLevelId, category, type, designation, gender, processType, empAutoId, deviceId);
    }

    /// <summary>Contract labour who have worked 240 days in the year up to the date.</summary>
    public DataSet SelectBlocking_240Days(string date, string userGroupName, int parentLevelId, string empId)
    {
        return Run("Proc_TA_RptBlocking240Days", date, userGroupName, parentLevelId, empId);
    }

    /// <summary>Contract labour whose run of days worked reaches the date: period 8days, 9days, 10days (10 or more)
    /// or AllDays (8 or more).</summary>
    public DataSet SelectContinuosWokring(string date, string period, int parentLevelId, string userGroupName, string empId)
    {
        return Run("Proc_TA_RptContinuousWorking", date, period, parentLevelId, userGroupName, empId);
    }
}
