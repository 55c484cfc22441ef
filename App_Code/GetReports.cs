using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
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
    /// or AllDays (8 or more); empName '' for every name.</summary>
    public DataSet SelectContinuosWokring(string date, string period, int parentLevelId, string userGroupName, string empId, string empName = "")
    {
        return Run("Proc_TA_RptContinuousWorking", date, period, parentLevelId, userGroupName, empId, empName);
    }

    /// <summary>The header a level's reports print: the level's name in the first column (no row for level 0).</summary>
    public DataTable getHeader(int levelId)
    {
        return Run("Proc_TA_GetReportHeader", levelId).Tables[0];
    }

    /// <summary>A scheduled report run again with its saved filters: the values of its procedure's parameters in
    /// order, separated by |. The report type only picks the layout.</summary>
    public DataSet SelectReportData(string filters, string reportName, string reportType)
    {
        string procedure;
        switch (reportName)
        {
            case "ShiftNotAllocated": procedure = "Proc_TA_RptShiftNotAllocated"; break;
            case "Absentees": procedure = "Proc_TA_RptAbsent"; break;
            case "LessHoursWorked": procedure = "Proc_TA_RptLessHoursWorked"; break;
            case "CountfactorWorkingdays": procedure = "Proc_TA_RptCountFactorWorkingDays"; break;
            case "AllSwipes": procedure = "Proc_TA_RptInOut"; break;
            case "WeeklyWorkHours": procedure = "Proc_TA_RptWeeklyWorkHours"; break;
            default: procedure = "Proc_TA_RptRawData"; break;
        }
        return Run(procedure, filters.Split('|'));
    }

    /// <summary>Days with both swipes worked shorter than the day's shift: each day ("D"), else a total an employee
    /// (TOTALLESSHRSCOUNTDAYS, LESS_MINUTES).</summary>
    public DataSet SelectLessHoursWorkedReport(string empId, string fromDate, string toDate, string empName, int shift, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, string summaryOrDetail, long empAutoId)
    {
        return Run("Proc_TA_RptLessHoursWorked", fromDate, toDate, empId, empName, shift, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId, summaryOrDetail);
    }

    /// <summary>The days each employee worked in the range, a half day counting a half.</summary>
    public DataSet SelectCountfactorWorkingdays(string empName, string empId, string fromDate, string toDate, string level, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, int empAutoId)
    {
        return Run("Proc_TA_RptCountFactorWorkingDays", fromDate, toDate, empId, empName, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId);
    }

    /// <summary>The employees' daily results in the range, day by day.</summary>
    public DataSet SelectEmployeeHistory(string fromDate, string toDate, string empId, int shift, string empName, string level, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, int empAutoId)
    {
        return SelectMonthlyAttendanceReport("Proc_TA_RptMonthlyAttendance", empName, fromDate, toDate, "", level, empId, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, shift, 0, empAutoId, 0, 0);
    }

    /// <summary>SelectEmployeeHistory for the Arabic pages (the data has no names in Arabic).</summary>
    public DataSet SelectEmployeeHistory_Arabic(string fromDate, string toDate, string empId, int shift, string empName, string level, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, int empAutoId)
    {
        return SelectEmployeeHistory(fromDate, toDate, empId, shift, empName, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId);
    }

    /// <summary>The in and out swipes in the range.</summary>
    public DataSet EmployeeInOutDetails(string empId, string fromDate, string toDate, string empName, int shift, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, int empAutoId)
    {
        return Run("Proc_TA_RptInOut", fromDate, toDate, empId, empName, shift, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId);
    }

    /// <summary>Active employees who are on no leave policy.</summary>
    public DataSet LeavePolicyNotAllocationReport(string fromDate, string toDate, string empName, string level, string empId, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, int empAutoId)
    {
        return Run("Proc_TA_RptLeavePolicyNotAllocated", fromDate, toDate, empId, empName, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId);
    }

    /// <summary>The minutes worked each day ("Table") and each week ("Table1").</summary>
    public DataSet SelectWeeklyWorkHours(string empId, string level, string fromDate, string toDate, string empName, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int shift, int designation, string gender, int empAutoId)
    {
        return Run("Proc_TA_RptWeeklyWorkHours", fromDate, toDate, empId, empName, shift, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId);
    }

    /// <summary>The daily results whose attendance is the status ('All' or '': any).</summary>
    public DataSet TimeSheetReport(string fromDate, string toDate, string empName, string level, string empId, int category, int type, string userGroupName, string gradeLevel, string swipeCard, int parentLevelId, int designation, string gender, int empAutoId, int shift, string status)
    {
        return Run("Proc_TA_RptTimeSheet", fromDate, toDate, empId, empName, shift, level, category, type, userGroupName, gradeLevel, swipeCard, parentLevelId, designation, gender, empAutoId, status);
    }

    /// <summary>The range's dates (yyyy-MM-dd) as a report prints them (e.g. 05-Mar-2025), in one row.</summary>
    public DataTable GetDateMonth(string fromDate, string toDate)
    {
        DataTable dates = new DataTable();
        dates.Columns.Add("FromDate");
        dates.Columns.Add("ToDate");
        dates.Rows.Add(DateTime.Parse(fromDate, CultureInfo.InvariantCulture).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture),
            DateTime.Parse(toDate, CultureInfo.InvariantCulture).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture));
        return dates;
    }

    /// <summary>Every swipe in the date range, processed or not.</summary>
    public DataSet RawDataDashBoard(string fromDate, string toDate, string empId, string empName, string userGroupName, int parentLevelId, int category, int type, int designation, string gender, int empAutoId)
    {
        return RawData(fromDate, toDate, empId, empName, userGroupName, parentLevelId, category, type, designation, gender, 0, empAutoId, "");
    }
}
