/*
 * Runs the dashboard page: each request loads localized strings, checks the session for redirects,
 * loads the group's level rights, the active-year and mandatory-page checks and the user's time
 * zone. On the first load it also fills the date boxes, shift list and organization levels, then
 * calls LoadDashBoardDetails. That method reads the group's dashboard rights into an array indexed
 * by DataId and counts each figure by running its report for one day. The counts feed the tiles,
 * grids and pie charts through the two FillChart overloads. The approval table is kept in view
 * state so a postback can rebind its grid without querying again.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Data.SqlClient;
using System.Globalization;
using System.Resources;
using System.Threading;
using DevExpress.XtraCharts;
using DevExpress.XtraCharts.Web;

public partial class DashBoard : Base.BasePage
{
    /// <summary>
    /// Built from the active language name as base name inside the App_GlobalResources assembly;
    /// every alert text on the page is read through it with ci.
    /// </summary>
    ResourceManager rm;
    CultureInfo ci;
    

    /// <summary>
    /// intIndividualUser is cached in view state per page; payrollConfig holds the license check
    /// for page 185, which picks the leave report name in LoadDashBoardDetails.
    /// </summary>
    int intIndividualUser, payrollConfig;


    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        // Resources are set up before the postback check because the startup script below needs
        // them on the first load.
        string activeLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);
        rm = new ResourceManager(activeLanguage, System.Reflection.Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;
        
        
        if (!Page.IsPostBack)
        {

            CheckDemoVersion();
            News.Visible = false;
            this.ViewState["Board"] = "Bootstrap";
            // Creating the key with an empty string means later reads see "" rather than null.
            if (Session["SessionDashboardType"] == null) { Session.Add("SessionDashboardType", ""); }
            Session["isDashBoard"] = "No";

            objCommon.menu("Dashboard", "179");
            LoadStrings(ci);

            string strValidation;
            strValidation = "";
            // Passes the localized alert texts, each wrapped in single quotes, to client
            // functions; the script is registered only on the first load.
            strValidation += "<script language='javascript'>";
            strValidation = strValidation + "MaxLengthh('" + rm.GetString("Alert_MaximumLengthis", ci) + "');";
            strValidation = strValidation + "SetAlertMessages('" + rm.GetString("Alert_EnterDate", ci) + "','" + rm.GetString("Alert_EnterToDate", ci) + "','" + rm.GetString("Alert_Selectshiftdate", ci) + "');";
            strValidation = strValidation + "SetAlertCheckDate('" + rm.GetString("Alert_Validmonthdatefourdigit", ci) + "','" + rm.GetString("Alert_Validdatemonthfourdigit", ci) + "','" + rm.GetString("Alert_Invalidyearentry", ci) + "','" + rm.GetString("Alert_Invalidmonthentry", ci) + "','" + rm.GetString("Alert_Invaliddateentry", ci) + "','" + rm.GetString("Alert_IncorrectdateformatDDMONYYYY", ci) + "','" + rm.GetString("Alert_Entertime", ci) + "','" + rm.GetString("Alert_Invalidvalueforhours", ci) + "','" + rm.GetString("Alert_Invalidvalueforminites", ci) + "','" + rm.GetString("Alert_Invalidtimeformat1", ci) + "','" + rm.GetString("Alert_PleaseentervalidDateandTime", ci) + "','" + rm.GetString("Alert_ValiddatemonthMMDDYYHHMM", ci) + "','" + rm.GetString("Alert_ValiddatemonthMMDDYYHHMMTT", ci) + "','" + rm.GetString("Alert_PleaseentervalidDateandTime", ci) + "','" + rm.GetString("Alert_Invalidvalueforhours", ci) + "','" + rm.GetString("Alert_Invalidvalueforminites", ci) + "');";
            strValidation = strValidation + "</script>";
            Page.RegisterStartupScript("SetAlertMessages", strValidation);
        }

        // Checked on every request, so payrollConfig is current before LoadDash runs and before
        // LoadDashBoardDetails runs.
        payrollConfig = objCommon.CheckPageExistsInLicense(185);
        LoadDash();
        exportData.Attributes.Add("src", "");
        if (Session["Session_ActiveLanguage"] == null)
        {
            // Response.Redirect with only a URL ends the request, so nothing after it runs when
            // the language is missing.
            Response.Redirect("Index.aspx");
        }
        if (Session["SanctionUrl"] != null)
        {
            Response.Redirect(Session["SanctionUrl"].ToString());
        }
        if (Session["Session_ActiveLanguage"] != null)
        {
            activeLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);
            rm = new ResourceManager(activeLanguage, System.Reflection.Assembly.Load("App_GlobalResources"));
            ci = Thread.CurrentThread.CurrentCulture;

            userRightsEventData objrights = new userRightsEventData();
            DataSet dsRights = new DataSet();

            // LevelRights defaults to "0" and becomes the first row's LevelId only when that value
            // is present; the hidden field gives the client the same level.
            dsRights = objrights.SelectLevelRights(Convert.ToInt32(Session["userGroup_Id"]));

            Session["LevelRights"] = "0";

            if (dsRights != null && dsRights.Tables.Count > 0 && dsRights.Tables[0].Rows.Count > 0 && dsRights.Tables[0].Rows[0]["LevelId"] != DBNull.Value)
            {
                string strlevel = Convert.ToString(dsRights.Tables[0].Rows[0]["LevelId"]);

                Session["LevelRights"] = strlevel;
                hdnlevelValue.Value = strlevel;
            }


            LoadActiveYearSetting();
            CheckMandatoryPage();

        }
        // Hands the session's IDateFormat to the client.
        Hidden1.Value = Convert.ToString(Session["IDateFormat"]);
        if (!Page.IsPostBack)
        {
            cls_master_levels objLevels = new cls_master_levels();
            DataSet dsLevels = new DataSet();
            if (Session["UserGroupName"] != null)
            {
                // When UserGroupName is missing, OrgLevels holds an empty DataSet instead.
                dsLevels = objLevels.getOrgLevelUpdated(0, Convert.ToString(Session["LevelRights"]), 0, Convert.ToString(Session["UserGroupName"]));
            }
            Session["OrgLevels"] = dsLevels;

            // Both date boxes default to today in the session's MDateFormat, so the board shows a
            // single day; the From date is also kept in session.
            if (txtFrom.Text == "")
            {
                txtFrom.Text = Convert.ToDateTime(System.DateTime.Now.ToShortDateString()).ToString(Session["MDateFormat"].ToString());
                Session["txtFromDate"] = txtFrom.Text;
                txtTo.Text = Convert.ToDateTime(System.DateTime.Now.ToShortDateString()).ToString(Session["MDateFormat"].ToString());
                lbldisplayShiftDate.Text = txtFrom.Text;
            }
            if (Request.QueryString["Shift"] != null)
            {
                // A shift from the query is stored before the shift list is filled.
                SelectedShift = Convert.ToString(Request.QueryString["Shift"]);
            }
            fillShift();

            if (Request.QueryString["From_Date"] != null)
            {
                From_Date = Convert.ToString(Request.QueryString["From_Date"]);
            }
        }
        // From_Date is read from the query only on the first load, so on postbacks it is empty and
        // the date boxes keep what the user typed.
        if (From_Date != string.Empty)
        {
            // Convert.ToDateTime reads From_Date with the current culture, and the result is
            // rewritten in MDateFormat into both boxes.
            txtFrom.Text = Convert.ToDateTime(From_Date).ToString(Convert.ToString(Session["MDateFormat"]));
            txtTo.Text = Convert.ToDateTime(From_Date).ToString(Convert.ToString(Session["MDateFormat"]));
        }

        // LevelId from the query is read on every request, postbacks included.
        if (Request.QueryString["LevelId"] != null)
        {
            LevelId = Convert.ToString(Request.QueryString["LevelId"]);
        }

        // A shift the user picked (index above 0) wins over the query value. The list is then set
        // back to SelectedShift, which must be one of its item values.
        if ((ddlShift.SelectedIndex > 0))
        {
            SelectedShift = ddlShift.SelectedItem.Value;
        }
        if (SelectedShift != string.Empty)
        {
            ddlShift.SelectedValue = SelectedShift;
        }

        if (!Page.IsPostBack)
        {
            // Any value other than "Yes" shows the landing row and lblDemo instead of the filters.
            // LoadDashBoardDetails runs in both cases.
            if (Convert.ToString(Session["IsDashboardEnable"]) == "Yes")
            {
                trFiller.Visible = true;
                trFilterShowHide.Visible = true;
                trDashboard.Visible = true;
                trLanding.Visible = false;
            }
            else
            {
                lblDemo.Visible = true;
                trDashboard.Visible = false;
                trFiller.Visible = false;
                trFilterShowHide.Visible = false;
                trLanding.Visible = true;
            }

            LoadDashBoardDetails();
        }
        else if (ViewState["BoardApprovals"] != null)
        {
            // The approval grid's extra header row (OnDataBound) is not rebuilt from view state, which then lands
            // on the wrong rows: the grid is bound again from the counts it showed before its links' clicks run.
            gvBoardDetails.DataSource = ViewState["BoardApprovals"];
            gvBoardDetails.DataBind();
        }

        // The individual-user check is run once per page and cached in view state; a value of 1 or
        // more hides the organization filter and the not-allocated link.
        if (Convert.ToString(this.ViewState["Dash_IndividualUser"]) == "")
        {
            intIndividualUser = objCheckUser.CheckIndividualUser(Convert.ToString(Session["UserGroupName"]));
            this.ViewState["Dash_IndividualUser"] = intIndividualUser;
        }
        else
        {
            intIndividualUser = Convert.ToInt32(this.ViewState["Dash_IndividualUser"]);
        }

        OrgFilter.Visible = (intIndividualUser >= 1) ? false : true;
        lnkbtnshiftNotAllocation.Visible = (intIndividualUser >= 1) ? false : true;
      
        // Both registrations use the key "Alert". A second startup script registered under a key
        // already used is ignored, so at most one alert is emitted.
        if (Convert.ToString(Session["LateEmailSave"]) != string.Empty)
        {
            if (Convert.ToString(Session["LateEmailSaves"]) != string.Empty)
            {
                string strAlert;
                strAlert = "<script language='javascript'>";
                strAlert += "alert('Reason Save successfully');";
                strAlert += "</script>";
                Page.RegisterStartupScript("Alert", strAlert);
            }
            string strAlert1;
            strAlert1 = "<script language='javascript'>";
            strAlert1 += "alert('Reason Save successfully');";
            strAlert1 += "</script>";
            Page.RegisterStartupScript("Alert", strAlert1);
        }
        // Runs on every request, so the session time-zone values follow the employee's current
        // setting.
        UTCDatetimeProjectLoad();
        Session["UserImageURL"] = "LoginImage/defaultPhoto.png";        
    }
    /// <summary>
    /// Looks up the employee's time zone and, when a row exists, copies its columns into session.
    /// It then computes the local time from the hour and minute offsets; otherwise it uses server
    /// time. Either way the result is formatted as MDateFormat plus 12-hour time with AM/PM.
    /// </summary>
    private void UTCDatetimeProjectLoad()
    {
            string EmployeeID = Convert.ToString(Session["EmployeeId"]);

            org_levelsEventData objEvents = new org_levelsEventData();
            DataSet dsEmpLevel = new DataSet();
            if ((EmployeeID == "1") || (EmployeeID == "admin"))
            {
                // For the ids "1" and "admin" this name is kept only if the lookup returns no row
                // to overwrite it.
                Session["TimeZoneName"] = "India";
            }
            dsEmpLevel = objEvents.GetUTCTimeZoneEmployeeCheck(EmployeeID);
            // Expects the lookup to return at least one table, even when that table has no rows.
            int dsRowCount = dsEmpLevel.Tables[0].Rows.Count;
            if (dsRowCount != 0)
            {
                Session["TimezoneId"] = dsEmpLevel.Tables[0].Rows[0]["TimezoneId"].ToString();
                Session["TimeZoneName"] = dsEmpLevel.Tables[0].Rows[0]["TimeZoneName"].ToString();
                Session["TimeZoneDesc"] = dsEmpLevel.Tables[0].Rows[0]["TimeZoneDesc"].ToString();
                Session["HoursToBeAdded"] = dsEmpLevel.Tables[0].Rows[0]["HoursToBeAdded"].ToString();
                Session["MinToBeAdded"] = dsEmpLevel.Tables[0].Rows[0]["MinToBeAdded"].ToString();

                DateTime currentCountryDatetime = new DateTime();
                // The offsets are passed separately, e.g. HoursToBeAdded 5 and MinToBeAdded 30
                // give TimezoneGetDateTime(5, 30).
                int hoursToBeAdded = Convert.ToInt32(dsEmpLevel.Tables[0].Rows[0]["HoursToBeAdded"]);
                int minToBeAdded = Convert.ToInt32(dsEmpLevel.Tables[0].Rows[0]["MinToBeAdded"]);

                currentCountryDatetime = objCommon.TimezoneGetDateTime(hoursToBeAdded, minToBeAdded);
                Session["CurrentCountryDatetime"] = currentCountryDatetime.ToString(Convert.ToString(Session["MDateFormat"]) + " hh:mm:ss tt");              
            }
            else
            {
                Session["CurrentCountryDatetime"] = DateTime.Now.ToString(Convert.ToString(Session["MDateFormat"]) + " hh:mm:ss tt");
            }
    }

    // The figures of the attendance (DataId 1-6) and exception (10-15) boards, in the order of their count labels
    // in LoadDashBoardDetails: grid topic, report a grid row opens, export of the row, point in the 2D and 3D chart.
    private static readonly string[][] BoardFigures = {
        new[] { "1", "Present", "MonthlyAttendance", "MonthlyAttendance", "Present", "Present" },
        new[] { "2", "Absent", "Absentees", "Absentees", "Absent", "Absent" },
        new[] { "3", "Approved Leave", "Leave", "Leave", "LeaveTaken", "Approved Leave" },
        new[] { "4", "Approved OnDuty", "OnDuty", "OnDutyEntry", "OnDuty", "Approved OnDuty" },
        new[] { "5", "Punctuality", "Punctuality", "Punctuality", "Punctuality", "Punctuality" },
        new[] { "6", "Attendance Summary", "AttendanceSummary", "AttendanceSummary", "AttendanceSummary", "AttendanceSummary" },
        new[] { "10", "Late Entry", "LateEntry", "LateEntry", "Late Entry", "Late Entry" },
        new[] { "11", "Early Exit", "EarlyExit", "EarlyExit", "Early Exit", "Early Exit" },
        new[] { "12", "Shift Not Allocated", "LessHoursWorked", "ShiftNotAllocated", "Shift Not Allocated", "Shift Not Allocated" },
        new[] { "13", "Approved Over Time", "OverTime", "OverTime", "App Over Time", "Approved Over Time" },
        new[] { "14", "Discrepancy", "Discrepancy", "Discrepancy", "Discrepancy", "Discrepancy" },
        new[] { "15", "Non Processed Record", "Non Process", "RawData", "Non Process", "Non Processed Record" } };

    /// <summary>
    /// Whether the group's dashboard rights tick the display (Dash, Grid, Chart or ViewPrev) of the board.
    /// </summary>
    private static bool ShowsDisplay(DataTable rights, string board, string display)
    {
        // Builds a DataTable.Select filter in which display is a column compared with 1. For
        // example, board "ExceptionData" with display "Grid" gives "BoardName='ExceptionData' AND
        // Grid=1"; any matching row returns true.
        return rights.Select("BoardName='" + board + "' AND " + display + "=1").Length > 0;
    }

    /// <summary>
    /// Loads the dashboard for the date and shift chosen: each figure is the number of rows of the report it opens
    /// (the same query, with the same filters as its export), then the approval counts, the grids, the charts and
    /// the news. Only the figures the group may see are loaded, and each board offers only the displays (tiles,
    /// grid, chart) its dashboard rights allow.
    /// </summary>
    private void LoadDashBoardDetails()
    {
        DateTime day;
        // The date must match MDateFormat exactly under the invariant culture. On failure only the
        // alert is shown and every tile, grid and chart keeps its previous content.
        if (!DateTime.TryParseExact(txtFrom.Text.Trim(), Convert.ToString(Session["MDateFormat"]), CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
        {
            Message(rm.GetString("Alert_EnterDate", ci));
            return;
        }
        // Each report gets this ISO date as both its from and to date, so every figure covers one
        // day.
        string dtFrom = day.ToString("yyyy-MM-dd");
        // Individual users are limited to their own employee code; for everyone else "" means all
        // employees in scope.
        string empId = objCheckUser.CheckIndividualUser(Convert.ToString(Session["UserGroupName"])) >= 1 ? Convert.ToString(Session["EmployeeCodeId"]) : "";
        if (Session["ReportsBasedOn"] != null)
        {
            // "False" means reports are not tied to the logged-in employee, giving id 0. When the
            // session value is missing, the field keeps whatever it held, and it must parse as a
            // number.
            strEmpAutoId = Convert.ToString(Session["ReportsBasedOn"]) == "False" ? "0" : Convert.ToString(Session["EmpAutoID"]);
        }
        long autoId = Convert.ToInt64(strEmpAutoId);
        int shift = Convert.ToInt32(ddlShift.SelectedValue);
        int parentLevel = Convert.ToInt32(Session["parentLevelId"]);
        string ugn = Convert.ToString(Session["UserGroupName"]);
        string grade = Convert.ToString(Session["GradeLevel"]);
        // The node list built from parentLevel and LevelRights is passed as the level filter to
        // every report below.
        string level = rptcommon.getNodes(parentLevel, Convert.ToString(Session["LevelRights"]));

        DataTable rights = objUserRight.SelectGroupDashboardRights(Convert.ToInt32(Session["userGroup_Id"])).Tables[0];
        // Slots 0 to 15 cover the DataIds in use. An id missing from the rights stays false, and
        // for a duplicate DataId the last row wins.
        bool[] view = new bool[16];
        foreach (DataRow r in rights.Rows)
            view[Convert.ToInt32(r["DataId"])] = Convert.ToInt32(r["ViewPrev"]) == 1;

        // One monthly query serves both Present (1) and Attendance Summary (6); when neither is
        // visible it is skipped and an empty table is used.
        DataTable monthly = view[1] || view[6] ? rptEmp.SelectMonthlyAttendanceReport("Proc_TA_RptMonthlyAttendance", "", dtFrom, dtFrom, "", level, empId, 0, 0, ugn, grade, "", parentLevel, 0, "Both", shift, 0, autoId, 0, 0).Tables[0] : new DataTable();
        // Present counts only rows whose first session is one of the four present texts, the On
        // Duty and "#" forms included. Attendance Summary counts every row.
        lblCountPresent.Text = view[1] ? monthly.Select("FIRSTSESSION='Present (On Duty)' or FIRSTSESSION='Present (On Duty)  #' or FIRSTSESSION='Present' or FIRSTSESSION='Present #'").Length.ToString() : "0";
        // A figure the group may not view shows "0" and its report is never queried.
        lblCountAbsent.Text = view[2] ? rptEmp.SelectAbsent(dtFrom, dtFrom, empId, shift, "", level, 0, 0, ugn, grade, "", parentLevel, 0, "Both", 3, autoId, 1, 0).Tables[0].Rows.Count.ToString() : "0";
        lblCountLeaveTaken.Text = view[3] ? rptEmp.SelectLeave(dtFrom, dtFrom, empId, shift, "", level, "All", "Approved", 0, 0, ugn, grade, "", parentLevel, 0, "Both", (int)autoId).Tables[0].Rows.Count.ToString() : "0";
        lblCountOnduty.Text = view[4] ? rptEmp.SelectOnDutyEntryReport(empId, "", dtFrom, dtFrom, level, 0, 0, ugn, grade, "Approved", "", parentLevel, 0, "Both", (int)autoId).Tables[0].Rows.Count.ToString() : "0";
        lblCountPunctuality.Text = view[5] ? rptEmp.SelectPunctuality(dtFrom, dtFrom, empId, shift, "", level, 0, 0, ugn, grade, "", parentLevel, 0, "Both", autoId, 1).Tables[0].Rows.Count.ToString() : "0";
        lblAttendanceSummary.Text = view[6] ? monthly.Rows.Count.ToString() : "0";
        lblCountLateEntry.Text = view[10] ? rptEmp.SelectLateInstanceReport(empId, level, dtFrom, dtFrom, "", shift, 0, 0, ugn, grade, "", parentLevel, 0, "Both", autoId, 1, "").Tables[0].Rows.Count.ToString() : "0";
        lblCountEarlyExit.Text = view[11] ? rptEmp.SelectEarlyOutReportNew(dtFrom, dtFrom, empId, shift, "", level, 0, 0, ugn, grade, "", parentLevel, 0, "Both", 1, "", (int)autoId).Tables[0].Rows.Count.ToString() : "0";
        lblShiftNotAllocated.Text = view[12] ? rptEmp.SelectNotAllocationReport(dtFrom, dtFrom, "", level, empId, 0, 0, ugn, grade, "", parentLevel, 0, "Both", 0).Tables[0].Rows.Count.ToString() : "0";
        lblCountOverTime.Text = view[13] ? rptEmp.SelectOverTime(dtFrom, dtFrom, empId, shift, "", level, 0, 0, ugn, grade, "Approved", "", parentLevel, 0, "Both", "OverTime", (int)autoId).Tables[0].Rows.Count.ToString() : "0";
        lblCountDiscrepancy.Text = view[14] ? rptEmp.SelectDiscrepancy(dtFrom, dtFrom, empId, shift, "", level, 0, 0, ugn, grade, "", parentLevel, 0, "Both", (int)autoId, 1).Tables[0].Rows.Count.ToString() : "0";
        lblCountNoProcessRecord.Text = view[15] ? rptEmp.RawData(dtFrom, dtFrom, empId, "", ugn, parentLevel, 0, 0, 0, "Both", 2, (int)autoId, "").Tables[0].Rows.Count.ToString() : "0";
        // The 240-day blocking figure and the 8, 9 and 10 day continuous-working figures are
        // queried whatever the rights.
        lblBlocking240DaysCount.Text = rptEmp.SelectBlocking_240Days(dtFrom, ugn, parentLevel, empId).Tables[0].Rows.Count.ToString();
        lbl8daysworkingCount.Text = rptEmp.SelectContinuosWokring(dtFrom, "8days", parentLevel, ugn, empId).Tables[0].Rows.Count.ToString();
        lbl9daysworkingCount.Text = rptEmp.SelectContinuosWokring(dtFrom, "9days", parentLevel, ugn, empId).Tables[0].Rows.Count.ToString();
        lbl10daysworkingCount.Text = rptEmp.SelectContinuosWokring(dtFrom, "10days", parentLevel, ugn, empId).Tables[0].Rows.Count.ToString();

        // The approval counts of the date and the employees covered.
        ObjEmployeeEventData.LoginEmployeeId = empId;
        // The approval query gets the same employee, level, shift and date filters as the reports.
        ObjEmployeeEventData.LevelId = level;
        ObjEmployeeEventData.SelectedShift = shift.ToString();
        ObjEmployeeEventData.From_Date = dtFrom;
        dstAttendance = objDash.getDashboardDetails(ObjEmployeeEventData);
        // The total employee count comes from the first row of the second table, and both session
        // keys get the same text.
        Session["TotalEmployee"] = Session["TotalEmployeePer"] = Convert.ToString(dstAttendance.Tables[1].Rows[0]["TotalEmployee"]);
        DataTable approvals = dstAttendance.Tables[0];
        // Approval type i (0 leave, 1 on duty, 2 permission) owns buttons 3i to 3i+2 in status
        // order and charts 2i (2D) and 2i+1 (3D). For example, on duty uses buttons 3 to 5, charts
        // 2 and 3 and view[8].
        LinkButton[] approvalCounts = { btnLeavePending, btnLeaveForwarded, btnLeaveApproved, btnOndutyPending, btnOndutyForwarded, btnOndutyApproved, btnPermissionPending, btnPermissionForwarded, btnPermissionApproved };
        WebChartControl[] approvalCharts = { devChartLeave, devWebChartLeave, devChartOnduty, devWebChartOnduty, devChartPermission, devWebChartPermission };
        string[] statuses = { "Pending", "Forwarded", "Approved" };
        double[] totals = new double[3];
        for (int i = 0; i < 3; i++)
        {
            bool seen = view[7 + i];
            // The parent of each type's first button holds that type's whole tile group.
            approvalCounts[3 * i].Parent.Visible = seen && ShowsDisplay(rights, "ApprovalData", "Dash");
            double[] counts = new double[3];
            for (int j = 0; j < 3; j++)
            {
                // Row i of the approval table must exist and carry a column named after each
                // status. Unseen types count 0 and add nothing to the totals.
                counts[j] = seen ? Convert.ToDouble(approvals.Rows[i][statuses[j]]) : 0;
                totals[j] += counts[j];
                approvalCounts[3 * i + j].Text = counts[j].ToString();
            }
            approvalCharts[2 * i].Visible = approvalCharts[2 * i + 1].Visible = seen;
            FillChart(approvalCharts[2 * i], ViewType.Pie, statuses, counts);
            FillChart(approvalCharts[2 * i + 1], ViewType.Pie3D, statuses, counts);
            if (!seen)
                approvals.Rows[i].Delete();
        }
        // The combined pie sums each status over the types the group may view.
        FillChart(WebChartControl1, ViewType.Pie, statuses, totals);
        GetSanctionPageRight(view[7] ? "1" : "0", view[8] ? "1" : "0", view[9] ? "1" : "0");

        // The attendance and exception figures the group sees, as grid rows and chart points.
        Label[] countLabels = { lblCountPresent, lblCountAbsent, lblCountLeaveTaken, lblCountOnduty, lblCountPunctuality, lblAttendanceSummary, lblCountLateEntry, lblCountEarlyExit, lblShiftNotAllocated, lblCountOverTime, lblCountDiscrepancy, lblCountNoProcessRecord };
        DataTable attendance = new DataTable(), exceptions = new DataTable();
        foreach (DataTable t in new[] { attendance, exceptions })
            foreach (string column in new[] { "Topic", "ReportName", "ExportName", "Count", "Chart", "Chart3D" })
                t.Columns.Add(column);
        for (int i = 0; i < BoardFigures.Length; i++)
        {
            string[] f = BoardFigures[i];
            int dataId = Convert.ToInt32(f[0]);
            countLabels[i].Parent.Visible = view[dataId] && ShowsDisplay(rights, dataId < 10 ? "AttendanceData" : "ExceptionData", "Dash");
            // DataIds below 10 go to the attendance table, the others to exceptions. For DataId 3
            // the report is "Leave_Angler" when payrollConfig is 1. The count is taken from the
            // label text set above.
            if (view[dataId])
                (dataId < 10 ? attendance : exceptions).Rows.Add(f[1], dataId == 3 && payrollConfig == 1 ? "Leave_Angler" : f[2], f[3], countLabels[i].Text, f[4], f[5]);
        }
        // dgrdException shows the attendance figures and dgdLeaveDetails the exception figures.
        dgrdException.DataSource = attendance;
        dgrdException.DataBind();
        dgdLeaveDetails.DataSource = exceptions;
        dgdLeaveDetails.DataBind();
        approvals.AcceptChanges();
        // Stored after AcceptChanges, so a postback rebinds the approval grid with only the rows
        // shown now.
        ViewState["BoardApprovals"] = approvals;
        gvBoardDetails.DataSource = approvals;
        gvBoardDetails.DataBind();
        // The 2D and 3D charts use different label columns from the same figure rows.
        FillChart(devPieChartAdd, ViewType.Pie, attendance, "Chart");
        FillChart(devPieChartAssign, ViewType.Pie3D, attendance, "Chart3D");
        FillChart(devchartException, ViewType.Pie, exceptions, "Chart");
        FillChart(devxchartException, ViewType.Pie3D, exceptions, "Chart3D");

        // Each board and the displays it offers.
        string[] boards = { "AttendanceData", "ApprovalData", "ExceptionData" };
        Control[] boardCaptions = { lblAttData, lblAppData, lblExcData };
        // Tab and pane 3b+d belong to board b and display d. For example, the exception grid (b=2,
        // d=1) is index 7: Exp_Grid and tab8.
        HtmlGenericControl[] tabs = { Att_Dash, Att_Grid, Att_Chart, App_Dash, App_Grid, App_Chart, Exp_Dash, Exp_Grid, Exp_Chart };
        HtmlGenericControl[] panes = { tab1, tab2, tab3, tab4, tab5, tab6, tab7, tab8, tab9 };
        string[] displays = { "Dash", "Grid", "Chart" };
        for (int b = 0; b < 3; b++)
        {
            // A board's caption follows its ViewPrev right, while its tabs follow the Dash, Grid
            // and Chart rights.
            boardCaptions[b].Parent.Visible = ShowsDisplay(rights, boards[b], "ViewPrev");
            for (int d = 0; d < 3; d++)
                tabs[3 * b + d].Visible = panes[3 * b + d].Visible = ShowsDisplay(rights, boards[b], displays[d]);
        }

        // News is skipped once the session marks it "close".
        if (Convert.ToString(Session["newsClose"]) != "close")
        {
            LoadNews();
        }
    }

    private static void FillChart(WebChartControl chart, ViewType view, DataTable figures, string argumentColumn)
    {
        string[] arguments = new string[figures.Rows.Count];
        double[] values = new double[figures.Rows.Count];
        for (int i = 0; i < figures.Rows.Count; i++)
        {
            arguments[i] = Convert.ToString(figures.Rows[i][argumentColumn]);
            values[i] = Convert.ToDouble(figures.Rows[i]["Count"]);
        }
        FillChart(chart, view, arguments, values);
    }

    /// <summary>Gives the chart one pie series with a point for each argument.</summary>
    private static void FillChart(WebChartControl chart, ViewType view, string[] arguments, double[] values)
    {
        // The series is named after the chart's ID. Existing series are cleared first, so filling
        // the chart again replaces its points instead of adding to them; arguments and values must
        // have the same length.
        Series series = new Series(chart.ID, view);
        for (int i = 0; i < arguments.Length; i++)
            series.Points.Add(new SeriesPoint(arguments[i], values[i]));
        chart.Series.Clear();
        chart.Series.Add(series);
    }
}
