/*
 * Parses the address into fields shared by every loader, dispatches on ReportName and binds what
 * the chosen loader stored in Session. The order is fixed: Page_Load fills the filters, LoadReport
 * runs one loader and returns the key its Session entries use, and BindReport reads those entries
 * only when the loader left blnCheckDataExits set. StoreReport does the common storing for the
 * one-line loaders at the end, and rptDoc lives for one request, closed and disposed in
 * Page_Unload.
 */
using System;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

/// <summary>
/// The report viewer pop-up (Reports/TA_UI_Report_ReportViewer.aspx): reads the filters from the address, runs the
/// loader of the report named by ReportName, then shows the report it prepared, or exports it when isPDFExcel is
/// PDF. Every loader leaves its tables and layout in Session under Ses_*_&lt;key&gt;, which the viewer binds.
/// </summary>
public partial class Reports_ReportViewer : Base.BasePage
{
    private readonly GetReports rptEmp = new GetReports();
    private readonly HeaderInformation hdrTable = new HeaderInformation();
    private readonly ReportDocument rptDoc = new ReportDocument();
    private ResourceManager rm;
    private CultureInfo ci;

    /// <summary>
    /// dsEmp starts as an empty DataSet, so a loader that fills it only in some branches sees no
    /// Table otherwise and reports no records.
    /// </summary>
    private DataSet dsEmp = new DataSet();
    private DataTable dtHdr, dtSource, dtDate;
    private string rptFileName;
    /// <summary>
    /// This is cleared by a loader that finds nothing, and Page_Load then skips binding and export.
    /// </summary>
    private bool blnCheckDataExits = true;

    private string ReportName, Filters, ReportType, Normal, UserGroupName, Status, SummaryOrDetail;
    private string dtFrom, dtTo, empId, empName, employeeName, Level, GradeLevel, strSwipeCard, Gender, DeviceId;
    /// <summary>
    /// This stays "0" unless ReportsBasedOn is in Session. Loaders convert it to Int32 or Int64, so
    /// it must hold a number.
    /// </summary>
    private string strEmpAutoId = "0";
    /// <summary>
    /// These numeric filters are parsed with Convert.ToInt32, so a missing value gives 0 and a
    /// non-numeric one throws FormatException in Page_Load.
    /// </summary>
    private int ParentLevelid, shft, EmployeeCategory, EmployeeType, Designation, absentType, ContAbsentDays;
    private int ProcessType, RawDataDashboard, AllSwipesReportType, rptType;

    // The report document is released once the page has rendered it.
    protected void Page_Unload(object sender, EventArgs e)
    {
        rptDoc.Close();
        rptDoc.Dispose();
    }

    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        // The resource base name is the active language held in Session, such as
        // Resources.Resource_EN, loaded from the App_GlobalResources assembly. The loaders read
        // layout names and messages from it with the thread's current culture.
        rm = new ResourceManager(Convert.ToString(Session["Session_ActiveLanguage"]), Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;

        ReportName = Convert.ToString(Request.QueryString["ReportName"]);
        Filters = Convert.ToString(Request.QueryString["Filters"]);
        ReportType = Convert.ToString(Request.QueryString["ReportType"]);
        Normal = Convert.ToString(Request.QueryString["Normal"]);
        Status = Convert.ToString(Request.QueryString["Status"]);
        SummaryOrDetail = Convert.ToString(Request.QueryString["LessHoursWorked_SummaryOrDetail"]);
        UserGroupName = Convert.ToString(Session["UserGroupName"]);
        dtFrom = Request.QueryString["dtFrom"];
        dtTo = Request.QueryString["dtTo"];
        empId = Convert.ToString(Request.QueryString["empid"]);
        empName = employeeName = Convert.ToString(Request.QueryString["EmpName"]);
        Level = Convert.ToString(Request.QueryString["Level"]);
        GradeLevel = Convert.ToString(Request.QueryString["GradeLevel"]);
        strSwipeCard = Convert.ToString(Request.QueryString["SwipeCard"]);
        Gender = Request.QueryString["Gender"] ?? "Both";
        DeviceId = Convert.ToString(Request.QueryString["DeviceId"]);
        ParentLevelid = Convert.ToInt32(Request.QueryString["ParentLevelId"]);
        shft = Convert.ToInt32(Request.QueryString["shft"]);
        EmployeeCategory = Convert.ToInt32(Request.QueryString["EmpCategory"]);
        EmployeeType = Convert.ToInt32(Request.QueryString["EmpType"]);
        Designation = Convert.ToInt32(Request.QueryString["Designation"]);
        absentType = Convert.ToInt32(Request.QueryString["absentType"]);
        ContAbsentDays = Convert.ToInt32(Request.QueryString["ContAbsentDays"]);
        ProcessType = Convert.ToInt32(Request.QueryString["ProcessType"]);
        RawDataDashboard = Convert.ToInt32(Request.QueryString["RawDataDashboard"]);
        AllSwipesReportType = Convert.ToInt32(Request.QueryString["AllSwipesReportType"]);
        rptType = Convert.ToInt32(Request.QueryString["rptType"]);
        // As the dashboard's figures: groups whose reports are not based on the reporting person see everyone (0).
        if (Session["ReportsBasedOn"] != null)
        {
            // Any value other than "False" scopes the reports to the user's EmpAutoID.
            strEmpAutoId = Convert.ToString(Session["ReportsBasedOn"]) == "False" ? "0" : Convert.ToString(Session["EmpAutoID"]);
        }

        string key = LoadReport();
        // A null key (unknown ReportName) or a loader that found no data ends the request here, so
        // BindReport never reads Session entries that were not written.
        if (key == null || !blnCheckDataExits)
        {
            return;
        }
        BindReport(key);
        if (Request.QueryString["isPDFExcel"] == "PDF")
        {
            // Export runs after BindReport so the document has its data. The file is sent as an
            // attachment named after ReportName without spaces, so for example "Blocking 240Days"
            // gives Blocking240DaysReport.
            rptDoc.ExportToHttpResponse(ExportFormatType.PortableDocFormat, Response, true, ReportName.Replace(" ", "") + "Report");
        }
    }

    /// <summary>Runs the loader of the report; the key its Session entries are kept under (null: no such report).</summary>
    private string LoadReport()
    {
        // Names and keys differ for some reports: "Blocking 240Days" is stored under
        // Blocking_240Days, WeeklyWorkHours under Cumulative, and Leave_Angler shares Leave's
        // loader and key. Each key must match the one its loader writes.
        switch (ReportName)
        {
            case "ShiftNotAllocated": LoadShiftNotAllocatedReport(); return "ShiftNotAllocated";
            case "ContinuosWorking": LoadContinuosWorkingReport(); return "ContinuosWorking";
            case "Blocking 240Days": LoadBlocking240DaysReport(dtFrom); return "Blocking_240Days";
            case "Absentees": LoadAbsentReport(); return "Absentees";
            case "LessHoursWorked": LoadLessHoursWorkedReport(); return "LessHoursWorked";
            case "CountfactorWorkingdays": LoadCountfactorWorkingdays(); return "CountfactorWorkingdays";
            case "EmployeeHistory": LoadEmployeeHistoryReport(); return "EmployeeHistory";
            case "InOutReport": LoadInOutReport(); return "InOutReport";
            case "AllSwipes": LoadAllSwipesReport(); return "AllSwipes";
            case "MatchedAllSwipes": LoadMatchedAllSwipesReport(); return "MatchedAllSwipes";
            case "LeavePolicyNotAllocated": LoadLeavePolicyNotAllocatedReport(); return "LeavePolicyNotAllocated";
            case "WeeklyWorkHours": LoadWeeklyWorkHours(); return "Cumulative";
            case "TimeSheet": LoadTimeSheetReport(); return "TimeSheet";
            case "RawData": RawData(); return "RawData";
            case "MonthlyAttendance": LoadMonthlyAttendanceReport(); return "MonthlyAttendance";
            case "Leave":
            case "Leave_Angler": LoadLeaveReport(); return "Leave";
            case "OnDutyEntry": LoadOnDutyEntryReport(); return "OnDutyEntry";
            case "LateEntry": LoadLateEntryReport(); return "LateEntry";
            case "EarlyExit": LoadEarlyExitReport(); return "EarlyExit";
            case "Punctuality": LoadPunctualityReport(); return "Punctuality";
            case "OverTime": LoadOverTimeReport(); return "OverTime";
            case "Discrepancy": LoadDiscrepancyReport(); return "Discrepancy";
            default: return null;
        }
    }

    /// <summary>Gives the viewer the report the loader left in Session: its layout, the level's header (Table_1),
    /// the report's header (Header) and rows (Table), and the user's date and time formats.</summary>
    private void BindReport(string key)
    {
        // The layout must have tables named Header, Table_1 and Table, and the parameters DtFormat
        // and TimeFormat. Table_1 gets an empty table when the level id is 0.
        rptDoc.Load(Convert.ToString(Session["Ses_rptFileName_" + key]));
        rptDoc.Database.Tables["Header"].SetDataSource((DataTable)Session["Ses_dtHdr_" + key]);
        rptDoc.Database.Tables["Table_1"].SetDataSource((DataTable)Session["Ses_rptHeader_" + key]);
        rptDoc.Database.Tables["Table"].SetDataSource((DataTable)Session["Ses_dtSource_" + key]);
        // Missing date or time formats in Session are passed as empty strings, since
        // Convert.ToString of a null object gives "".
        rptDoc.SetParameterValue("DtFormat", Convert.ToString(Session["MDateFormat"]));
        rptDoc.SetParameterValue("TimeFormat", Convert.ToString(Session["MTimeFormat"]));
        rptViewer.ReportSource = rptDoc;
        rptViewer.DataBind();
    }

    /// <summary>The report's header row: its name and date range.</summary>
    private DataTable GetReportHeader()
    {
        DataTable header = hdrTable.CreateHeader();
        // Values are added by position into the columns CreateHeader defines, and the dates go in
        // as the raw dtFrom and dtTo strings of the address.
        header.Rows.Add(1, "", "", "", "", ReportName, dtFrom, dtTo);
        return header;
    }

    /// <summary>The full path of a layout file under the site's Reports folder, wherever the request comes from.</summary>
    private string Getreportpath(string rptFile)
    {
        return Server.MapPath("~/Reports/" + rptFile);
    }

    /// <summary>Keeps a report's tables and layout in Session under its key and in the fields, as the loaders
    /// of the Loaders piece do; no rows gives the no-record message and closes the window.</summary>
    private void StoreReport(string key, DataSet ds, string rptKey)
    {
        // The level header is written before the row check, so it is set even when there are no
        // rows. The level id is passed as an int, without the Int16 conversion the longer loaders
        // use.
        Session["Ses_rptHeader_" + key] = ParentLevelid != 0 ? rptEmp.getHeader(ParentLevelid) : new DataTable();
        if (ds.Tables["Table"] != null && ds.Tables["Table"].Rows.Count > 0)
        {
            dtHdr = GetReportHeader();
            dtSource = ds.Tables[0];
            // rptKey names a resource entry, not a file, and the layout it gives is resolved
            // relative to this page's folder.
            rptFileName = Server.MapPath(rm.GetString(rptKey, ci));
            Session["Ses_dtHdr_" + key] = dtHdr;
            Session["Ses_dtSource_" + key] = dtSource;
            Session["Ses_rptFileName_" + key] = rptFileName;
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    /// <summary>The daily results of the range: the present ones when isPresentReport is 1, or when it is absent
    /// and the dashboard asks for its present figure (Dashboard=MonthlyAtt); else all (the attendance summary).</summary>
    public void LoadMonthlyAttendanceReport()
    {
        // For example, no isPresentReport with Dashboard=MonthlyAtt gives "1", while
        // isPresentReport=0 takes precedence over the dashboard and gives "0". Any given value
        // must be numeric for the Convert.ToInt32 below.
        string present = Request.QueryString["isPresentReport"] ?? (Request.QueryString["Dashboard"] == "MonthlyAtt" ? "1" : "0");
        StoreReport("MonthlyAttendance", rptEmp.SelectMonthlyAttendanceReport("Proc_TA_RptMonthlyAttendance", employeeName, dtFrom, dtTo, Convert.ToString(Request.QueryString["MinWorkHours"]), Level, empId, EmployeeCategory, EmployeeType, UserGroupName, GradeLevel, strSwipeCard, ParentLevelid, Designation, Gender, shft, 0, Convert.ToInt64(strEmpAutoId), Convert.ToInt32(present), 0), "rptMonthlyAttendance");
    }

    public void LoadLeaveReport()
    {
        // A missing LeaveType asks for All.
        StoreReport("Leave", rptEmp.SelectLeave(dtFrom, dtTo, empId, shft, employeeName, Level, Request.QueryString["LeaveType"] ?? "All", Status, EmployeeCategory, EmployeeType, UserGroupName, GradeLevel, strSwipeCard, ParentLevelid, Designation, Gender, Convert.ToInt32(strEmpAutoId)), "rptLeave");
    }

    public void LoadOnDutyEntryReport()
    {
        StoreReport("OnDutyEntry", rptEmp.SelectOnDutyEntryReport(empId, employeeName, dtFrom, dtTo, Level, EmployeeCategory, EmployeeType, UserGroupName, GradeLevel, Status, strSwipeCard, ParentLevelid, Designation, Gender, Convert.ToInt32(strEmpAutoId)), "rptOnDutyEntry");
    }

    public void LoadLateEntryReport()
    {
        // The late and early reports pass Normal through to their queries.
        StoreReport("LateEntry", rptEmp.SelectLateInstanceReport(empId, Level, dtFrom, dtTo, employeeName, shft, EmployeeCategory, EmployeeType, UserGroupName, GradeLevel, strSwipeCard, ParentLevelid, Designation, Gender, Convert.ToInt64(strEmpAutoId), 0, Normal), "rptLateEntry");
    }

    public void LoadEarlyExitReport()
    {
        StoreReport("EarlyExit", rptEmp.SelectEarlyOutReportNew(dtFrom, dtTo, empId, shft, employeeName, Level, EmployeeCategory, EmployeeType, UserGroupName, GradeLevel, strSwipeCard, ParentLevelid, Designation, Gender, 0, Normal, Convert.ToInt32(strEmpAutoId)), "rptEarlyExit");
    }

    public void LoadPunctualityReport()
    {
        StoreReport("Punctuality", rptEmp.SelectPunctuality(dtFrom, dtTo, empId, shft, employeeName, Level, EmployeeCategory, EmployeeType, UserGroupName, GradeLevel, strSwipeCard, ParentLevelid, Designation, Gender, Convert.ToInt64(strEmpAutoId), 0), "rptPunctuality");
    }

    public void LoadOverTimeReport()
    {
        // SanctionType is passed unparsed, and a missing value stays null, since Convert.ToString
        // of a null string returns null.
        StoreReport("OverTime", rptEmp.SelectOverTime(dtFrom, dtTo, empId, shft, employeeName, Level, EmployeeCategory, EmployeeType, UserGroupName, GradeLevel, Status, strSwipeCard, ParentLevelid, Designation, Gender, Convert.ToString(Request.QueryString["SanctionType"]), Convert.ToInt32(strEmpAutoId)), "rptOverTime");
    }

    public void LoadDiscrepancyReport()
    {
        StoreReport("Discrepancy", rptEmp.SelectDiscrepancy(dtFrom, dtTo, empId, shft, employeeName, Level, EmployeeCategory, EmployeeType, UserGroupName, GradeLevel, strSwipeCard, ParentLevelid, Designation, Gender, Convert.ToInt32(strEmpAutoId), 0), "rptDiscrepancy");
    }
}
