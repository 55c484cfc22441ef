/*
 * Handles the dashboard's interactive pieces. Pie chart draw handlers color each slice and its
 * legend entry by the point's argument text: flat pies use solid fills, while the 3D leave,
 * on-duty and permission charts share GetLegendAndOptionColor, which uses gradients and varies
 * only the Approved color by chart type. Tile clicks parse a count label and pass it with a report
 * key to getReport, and the continuous-working tiles set reportTypes first. Status links call
 * LoadLeave, LoadOnduty or LoadPermission, which stop on a zero count or else set isDashBoard in
 * session and redirect for the date in txtFrom.
 */
#region # using ...
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
#endregion

public partial class DashBoard : Base.BasePage, System.Web.SessionState.IRequiresSessionState
{
    // Chart Customization
    protected void devchartException_CustomDrawSeriesPoint(object sender, DevExpress.XtraCharts.CustomDrawSeriesPointEventArgs e)
    {
        // The cast requires this handler to be attached to a flat pie series; any other draw
        // options type throws InvalidCastException. Solid fill is set for every point, including
        // points whose argument matches no case below.
        DevExpress.XtraCharts.PieDrawOptions options = (DevExpress.XtraCharts.PieDrawOptions)e.SeriesDrawOptions;
        options.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Solid;
        // Arguments are matched exactly and case-sensitively. Each matched case writes the same
        // color to the slice and to its legend entry so the two stay paired, and an unmatched
        // argument keeps the chart's own palette color. The labels here, such as "App Over Time"
        // and "Non Process", must equal the arguments this chart's data produces, and they differ
        // from the 3D handler's.
        switch (Convert.ToString(e.SeriesPoint.Argument))
        {
            case "Late Entry":
                options.Color = Color.FromArgb(225, 81, 81);
                e.LegendDrawOptions.Color = Color.FromArgb(225, 81, 81);
                break;
            case "Early Exit":
                options.Color = Color.FromArgb(208, 69, 123);
                e.LegendDrawOptions.Color = Color.FromArgb(208, 69, 123);
                break;
            case "Shift Not Allocated":
                options.Color = Color.FromArgb(251, 177, 103);
                e.LegendDrawOptions.Color = Color.FromArgb(251, 177, 103);
                break;
            case "App Over Time":
                options.Color = Color.FromArgb(47, 182, 123);
                e.LegendDrawOptions.Color = Color.FromArgb(47, 182, 123);
                break;
            case "Discrepancy":
                options.Color = Color.FromArgb(131, 134, 255);
                e.LegendDrawOptions.Color = Color.FromArgb(131, 134, 255);
                break;
            case "Non Process":
                options.Color = Color.FromArgb(47, 148, 209);
                e.LegendDrawOptions.Color = Color.FromArgb(47, 148, 209);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Colors the flat leave pie by status. Forwarded and Pending use the same colors as the
    /// on-duty and permission pies, while Approved gets (0, 204, 113), the same value
    /// GetLegendAndOptionColor uses for type Leave.
    /// </summary>
    protected void devChartLeave_CustomDrawSeriesPoint(object sender, DevExpress.XtraCharts.CustomDrawSeriesPointEventArgs e)
    {
        DevExpress.XtraCharts.PieDrawOptions options = (DevExpress.XtraCharts.PieDrawOptions)e.SeriesDrawOptions;
        options.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Solid;
        switch (Convert.ToString(e.SeriesPoint.Argument))
        {
            case "Forwarded":
                options.Color = Color.FromArgb(255, 127, 0);
                e.LegendDrawOptions.Color = Color.FromArgb(255, 127, 0);
                break;
            case "Approved":
                options.Color = Color.FromArgb(0, 204, 113);
                e.LegendDrawOptions.Color = Color.FromArgb(0, 204, 113);
                break;
            case "Pending":
                options.Color = Color.FromArgb(221, 75, 57);
                e.LegendDrawOptions.Color = Color.FromArgb(221, 75, 57);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same scheme as devChartLeave_CustomDrawSeriesPoint, except that Approved uses (91, 192,
    /// 222), matching the Onduty branch of GetLegendAndOptionColor.
    /// </summary>
    protected void devChartOnduty_CustomDrawSeriesPoint(object sender, DevExpress.XtraCharts.CustomDrawSeriesPointEventArgs e)
    {
        DevExpress.XtraCharts.PieDrawOptions options = (DevExpress.XtraCharts.PieDrawOptions)e.SeriesDrawOptions;
        options.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Solid;
        switch (Convert.ToString(e.SeriesPoint.Argument))
        {
            case "Forwarded":
                options.Color = Color.FromArgb(255, 127, 0);
                e.LegendDrawOptions.Color = Color.FromArgb(255, 127, 0);
                break;
            case "Approved":
                options.Color = Color.FromArgb(91, 192, 222);
                e.LegendDrawOptions.Color = Color.FromArgb(91, 192, 222);
                break;
            case "Pending":
                options.Color = Color.FromArgb(221, 75, 57);
                e.LegendDrawOptions.Color = Color.FromArgb(221, 75, 57);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same scheme again, with Approved at (87, 154, 208), matching the Permission branch of
    /// GetLegendAndOptionColor; any status other than the three keeps its default color.
    /// </summary>
    protected void devChartPermission_CustomDrawSeriesPoint(object sender, DevExpress.XtraCharts.CustomDrawSeriesPointEventArgs e)
    {
        DevExpress.XtraCharts.PieDrawOptions options = (DevExpress.XtraCharts.PieDrawOptions)e.SeriesDrawOptions;
        options.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Solid;
        switch (Convert.ToString(e.SeriesPoint.Argument))
        {
            case "Forwarded":
                options.Color = Color.FromArgb(255, 127, 0);
                e.LegendDrawOptions.Color = Color.FromArgb(255, 127, 0);
                break;
            case "Approved":
                options.Color = Color.FromArgb(87, 154, 208);
                e.LegendDrawOptions.Color = Color.FromArgb(87, 154, 208);
                break;
            case "Pending":
                options.Color = Color.FromArgb(221, 75, 57);
                e.LegendDrawOptions.Color = Color.FromArgb(221, 75, 57);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The 3D leave chart hands each point to the shared helper with type Leave; the type string
    /// must match one of the helper's branches exactly for Approved slices to be recolored.
    /// </summary>
    protected void devWebChartLeave_CustomDrawSeriesPoint(object sender, DevExpress.XtraCharts.CustomDrawSeriesPointEventArgs e)
    {
        GetLegendAndOptionColor(e, "Leave");
    }
    /// <summary>
    /// Colors one 3D pie point. It casts to Pie3DDrawOptions, so it works only for 3D pie series,
    /// and it sets a gradient fill. Forwarded and Pending colors are fixed, while Approved depends
    /// on type: for "Onduty" an Approved slice gets (91, 192, 222), and a type other than Leave,
    /// Onduty or Permission leaves Approved slices in their default color.
    /// </summary>
    private static void GetLegendAndOptionColor(DevExpress.XtraCharts.CustomDrawSeriesPointEventArgs e, string type)
    {
        DevExpress.XtraCharts.Pie3DDrawOptions options = (DevExpress.XtraCharts.Pie3DDrawOptions)e.SeriesDrawOptions;
        options.FillStyle.FillMode = DevExpress.XtraCharts.FillMode3D.Gradient;
        switch (Convert.ToString(e.SeriesPoint.Argument))
        {
            case "Forwarded":
                options.Color = Color.FromArgb(255, 127, 0);
                e.LegendDrawOptions.Color = Color.FromArgb(255, 127, 0);
                break;
            case "Approved":
                if (type == "Leave")
                {
                    options.Color = Color.FromArgb(0, 204, 113);
                    e.LegendDrawOptions.Color = Color.FromArgb(0, 204, 113);
                }
                else if (type == "Onduty")
                {
                    options.Color = Color.FromArgb(91, 192, 222);
                    e.LegendDrawOptions.Color = Color.FromArgb(91, 192, 222);
                }
                else if (type == "Permission")
                {
                    options.Color = Color.FromArgb(87, 154, 208);
                    e.LegendDrawOptions.Color = Color.FromArgb(87, 154, 208);
                }
                break;
            case "Pending":
                options.Color = Color.FromArgb(221, 75, 57);
                e.LegendDrawOptions.Color = Color.FromArgb(221, 75, 57);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Passes type Onduty so that Approved slices take the on-duty color inside the shared helper.
    /// </summary>
    protected void devWebChartOnduty_CustomDrawSeriesPoint(object sender, DevExpress.XtraCharts.CustomDrawSeriesPointEventArgs e)
    {
        GetLegendAndOptionColor(e, "Onduty");
    }
    /// <summary>
    /// Passes type Permission; Forwarded and Pending come out the same as on the other two 3D
    /// charts.
    /// </summary>
    protected void devWebChartPermission_CustomDrawSeriesPoint(object sender, DevExpress.XtraCharts.CustomDrawSeriesPointEventArgs e)
    {
        GetLegendAndOptionColor(e, "Permission");
    }
    /// <summary>
    /// 3D counterpart of devchartException_CustomDrawSeriesPoint with the same six colors, but with
    /// a gradient fill and with the argument texts "Approved Over Time" and "Non Processed Record"
    /// in place of the flat chart's shorter labels. Each handler therefore matches only the
    /// arguments of its own chart.
    /// </summary>
    protected void devxchartException_CustomDrawSeriesPoint(object sender, DevExpress.XtraCharts.CustomDrawSeriesPointEventArgs e)
    {
        DevExpress.XtraCharts.Pie3DDrawOptions options = (DevExpress.XtraCharts.Pie3DDrawOptions)e.SeriesDrawOptions;
        options.FillStyle.FillMode = DevExpress.XtraCharts.FillMode3D.Gradient;
        switch (Convert.ToString(e.SeriesPoint.Argument))
        {
            case "Late Entry":
                options.Color = Color.FromArgb(225, 81, 81);
                e.LegendDrawOptions.Color = Color.FromArgb(225, 81, 81);
                break;
            case "Early Exit":
                options.Color = Color.FromArgb(208, 69, 123);
                e.LegendDrawOptions.Color = Color.FromArgb(208, 69, 123);
                break;
            case "Shift Not Allocated":
                options.Color = Color.FromArgb(251, 177, 103);
                e.LegendDrawOptions.Color = Color.FromArgb(251, 177, 103);
                break;
            case "Approved Over Time":
                options.Color = Color.FromArgb(47, 182, 123);
                e.LegendDrawOptions.Color = Color.FromArgb(47, 182, 123);
                break;
            case "Discrepancy":
                options.Color = Color.FromArgb(131, 134, 255);
                e.LegendDrawOptions.Color = Color.FromArgb(131, 134, 255);
                break;
            case "Non Processed Record":
                options.Color = Color.FromArgb(47, 148, 209);
                e.LegendDrawOptions.Color = Color.FromArgb(47, 148, 209);
                break;
            default:
                break;
        }
    }
    // End of Chart Customization

    protected void imgbtnSearch_Click(object sender, System.EventArgs e)
    {

        // When the page was opened with a LevelId query value, LevelId is reset to the session's
        // parentLevelId first, so LoadDashBoardDetails, called next, already sees that level.
        if (Request.QueryString["LevelId"] != null)
        {
            LevelId = Convert.ToString(Session["parentLevelId"]);
        }
        LoadDashBoardDetails();
        // After the reload, the shift date label echoes the raw From text, and the filler row's
        // inline display value is replaced with an empty one, which overrides any earlier hiding
        // value.
        lbldisplayShiftDate.Text = txtFrom.Text;
        trFiller.Style.Add("display", "");

    }

    // To Close News Scrolling
    protected void btnCloseNews_Click(object sender, EventArgs e)
    {
        // Hides the news panel in this response and stores a newsClose marker in session, so the
        // closed state stays available to later requests in the same session.
        News.Visible = false;
        Session["newsClose"] = "close";
    }
    protected void lbtn_logout_Click(object sender, EventArgs e)
    {
        // Logout bookkeeping happens only for a session that holds an EmployeeId; without one the
        // user is still sent to Index.aspx.
        if (Session["EmployeeId"] != null)
        {
            string Employeeid = Convert.ToString(Session["EmployeeId"]);
            // The cache is keyed by the upper-cased employee id; an empty or missing entry skips
            // the logout record, but the session is cleared and the redirect happens.
            string purpose = Convert.ToString(Cache[Convert.ToString(Session["EmployeeId"]).ToUpper()]);

            // Only a non-empty cache entry leads to InsertUpdateLastLogout and removal of that
            // entry. The removal uses the same upper-cased key as the lookup, so a mixed-case id
            // finds its entry.
            if (purpose != null && purpose != string.Empty)
            {
                ObjEmployeeEventData.InsertUpdateLastLogout(Employeeid);
                HttpContext.Current.Cache.Remove(Convert.ToString(Session["EmployeeId"]).ToUpper());
            }
            // The session is cleared only after the cache work, because the cache key above is
            // built from the session's EmployeeId.
            Session.Clear();
        }
        // Redirect with one argument ends the response, so nothing after this line runs in this
        // request.
        HttpContext.Current.Response.Redirect("~/Index.aspx");
    }
    /// <summary>
    /// To Get Repots Based on Clicks in Dashboard
    /// </summary>
    
    protected void Present_Click(object sender, EventArgs e)
    {
        // Each tile handler follows this pattern: the tile's count label text is parsed with
        // Convert.ToInt32 and passed with a fixed report key to getReport. An empty or non-numeric
        // label throws FormatException, which is caught together with any getReport failure and
        // shown through Message.
        try
        {
            // The present tile maps to the MonthlyAttendance report, with lblCountPresent
            // supplying the count.
            getReport("MonthlyAttendance", Convert.ToInt32(lblCountPresent.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void Absent_Click(object sender, EventArgs e)
    {
        try
        {
            // The Absentees key is paired with the absent count label.
            getReport("Absentees", Convert.ToInt32(lblCountAbsent.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void Leave_Click(object sender, EventArgs e)
    {
        try
        {
            // The leave tile sends the Leave key with lblCountLeaveTaken to getReport, rather than
            // going through the LoadLeave redirects.
            getReport("Leave", Convert.ToInt32(lblCountLeaveTaken.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void Late_Click(object sender, EventArgs e)
    {
        try
        {
            // The LateEntry key is paired with lblCountLateEntry.
            getReport("LateEntry", Convert.ToInt32(lblCountLateEntry.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void Punctuality_Click(object sender, EventArgs e)
    {
        try
        {
            // The Punctuality key is paired with lblCountPunctuality.
            getReport("Punctuality", Convert.ToInt32(lblCountPunctuality.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void EarlyExit_Click(object sender, EventArgs e)
    {
        try
        {
            // The EarlyExit key is paired with lblCountEarlyExit.
            getReport("EarlyExit", Convert.ToInt32(lblCountEarlyExit.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void OnDutyEntry_Click(object sender, EventArgs e)
    {
        try
        {
            // The OnDutyEntry key is paired with lblCountOnduty.
            getReport("OnDutyEntry", Convert.ToInt32(lblCountOnduty.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void A13_ServerClick(object sender, EventArgs e)
    {
        try
        {
            // This key contains a space, Blocking 240Days, and is passed exactly as written; the
            // count comes from lblBlocking240DaysCount.
            getReport("Blocking 240Days", Convert.ToInt32(lblBlocking240DaysCount.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void A14_ServerClick(object sender, EventArgs e)
    {
        // Only the 8-day count matters here. A positive count sets reportTypes to 8days before
        // getReport runs, and zero or less shows the no-record alert, read from rm with culture
        // ci.
        int count = Convert.ToInt32(lbl8daysworkingCount.Text);

        try
        {
            if (count > 0)
            {
                reportTypes = "8days";
                getReport("ContinuosWorking", count);
            }
            else
            {
                Message(rm.GetString("Alert_Norecordfound", ci));
            }

        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void A15_ServerClick(object sender, EventArgs e)
    {
        // Reads all three continuous-working counts and sums them, so that the report scope can be
        // chosen below.
        int days8Count = Convert.ToInt32(lbl8daysworkingCount.Text);
        int days9Count = Convert.ToInt32(lbl9daysworkingCount.Text);
        int days10Count = Convert.ToInt32(lbl10daysworkingCount.Text);
        int count = days8Count + days9Count + days10Count;
        try
        {
            // If exactly one count is positive, that band is the scope: counts 3, 0, 0 give
            // reportTypes 8days with count 3. Any other mix with a positive sum, such as 2, 1, 0,
            // gives All with the total 3, and a zero sum shows the no-record alert.
            if (days8Count > 0 && days9Count == 0 && days10Count == 0)
            {
                reportTypes = "8days";
                getReport("ContinuosWorking", days8Count);
            }
            else if (days8Count == 0 && days9Count > 0 && days10Count == 0)
            {
                reportTypes = "9days";
                getReport("ContinuosWorking", days9Count);
            }
            else if (days8Count == 0 && days9Count == 0 && days10Count > 0)
            {
                reportTypes = "10days";
                getReport("ContinuosWorking", days10Count);
            }
            else if (count > 0)
            {
                reportTypes = "All";
                getReport("ContinuosWorking", count);
            }
            else
            {
                Message(rm.GetString("Alert_Norecordfound", ci));
            }
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    /// <summary>
    /// Same selection as A15_ServerClick: a single positive band chooses that band and its count, a
    /// mix chooses All with the sum, and a zero sum shows the no-record alert.
    /// </summary>
    protected void A16_ServerClick(object sender, EventArgs e)
    {
        int days8Count = Convert.ToInt32(lbl8daysworkingCount.Text);
        int days9Count = Convert.ToInt32(lbl9daysworkingCount.Text);
        int days10Count = Convert.ToInt32(lbl10daysworkingCount.Text);

        int count = days8Count + days9Count + days10Count;
        try
        {
            if (days8Count > 0 && days9Count == 0 && days10Count == 0)
            {
                reportTypes = "8days";
                getReport("ContinuosWorking", days8Count);
            }
            else if (days8Count == 0 && days9Count > 0 && days10Count == 0)
            {
                reportTypes = "9days";
                getReport("ContinuosWorking", days9Count);
            }
            else if (days8Count == 0 && days9Count == 0 && days10Count > 0)
            {
                reportTypes = "10days";
                getReport("ContinuosWorking", days10Count);
            }
            else if (count > 0)
            {
                reportTypes = "All";
                getReport("ContinuosWorking", count);
            }
            else
            {
                Message(rm.GetString("Alert_Norecordfound", ci));
            }
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    /// <summary>
    /// Repeats A15_ServerClick's choice of band or All from the same three labels, so the scope
    /// does not depend on which of these tiles was clicked.
    /// </summary>
    protected void A17_ServerClick(object sender, EventArgs e)
    {
        int days8Count = Convert.ToInt32(lbl8daysworkingCount.Text);
        int days9Count = Convert.ToInt32(lbl9daysworkingCount.Text);
        int days10Count = Convert.ToInt32(lbl10daysworkingCount.Text);

        int count = days8Count + days9Count + days10Count;
        try
        {
            if (days8Count > 0 && days9Count == 0 && days10Count == 0)
            {
                reportTypes = "8days";
                getReport("ContinuosWorking", days8Count);
            }
            else if (days8Count == 0 && days9Count > 0 && days10Count == 0)
            {
                reportTypes = "9days";
                getReport("ContinuosWorking", days9Count);
            }
            else if (days8Count == 0 && days9Count == 0 && days10Count > 0)
            {
                reportTypes = "10days";
                getReport("ContinuosWorking", days10Count);
            }
            else if (count > 0)
            {
                reportTypes = "All";
                getReport("ContinuosWorking", count);
            }
            else
            {
                Message(rm.GetString("Alert_Norecordfound", ci));
            }
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    /// <summary>
    /// Also follows A15_ServerClick's selection: counts 0, 0, 4 give reportTypes 10days with count
    /// 4.
    /// </summary>
    protected void A18_ServerClick(object sender, EventArgs e)
    {
        int days8Count = Convert.ToInt32(lbl8daysworkingCount.Text);
        int days9Count = Convert.ToInt32(lbl9daysworkingCount.Text);
        int days10Count = Convert.ToInt32(lbl10daysworkingCount.Text);

        int count = days8Count + days9Count + days10Count;
        try
        {
            if (days8Count > 0 && days9Count == 0 && days10Count == 0)
            {
                reportTypes = "8days";
                getReport("ContinuosWorking", days8Count);
            }
            else if (days8Count == 0 && days9Count > 0 && days10Count == 0)
            {
                reportTypes = "9days";
                getReport("ContinuosWorking", days9Count);
            }
            else if (days8Count == 0 && days9Count == 0 && days10Count > 0)
            {
                reportTypes = "10days";
                getReport("ContinuosWorking", days10Count);
            }
            else if (count > 0)
            {
                reportTypes = "All";
                getReport("ContinuosWorking", count);
            }
            else
            {
                Message(rm.GetString("Alert_Norecordfound", ci));
            }
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void AttendanceSummary_Click(object sender, EventArgs e)
    {
        try
        {
            // The AttendanceSummary key is paired with lblAttendanceSummary's count.
            getReport("AttendanceSummary", Convert.ToInt32(lblAttendanceSummary.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void LessHoursWorked_Click(object sender, EventArgs e)
    {
        try
        {
            // Although the handler is LessHoursWorked_Click, it requests the ShiftNotAllocated
            // report with lblShiftNotAllocated's count.
            getReport("ShiftNotAllocated", Convert.ToInt32(lblShiftNotAllocated.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }

    protected void OverTime_Click(object sender, EventArgs e)
    {
        try
        {
            // The OverTime key is paired with lblCountOverTime.
            getReport("OverTime", Convert.ToInt32(lblCountOverTime.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }

    protected void Discrepancy_Click(object sender, EventArgs e)
    {
        try
        {
            // The Discrepancy key is paired with lblCountDiscrepancy.
            getReport("Discrepancy", Convert.ToInt32(lblCountDiscrepancy.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }

    protected void NonProcessRecord_Click(object sender, EventArgs e)
    {
        try
        {
            // The NonProcessedData key is paired with lblCountNoProcessRecord's count.
            getReport("NonProcessedData", Convert.ToInt32(lblCountNoProcessRecord.Text));
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    protected void LoadLeave(string status, int Counts)
    {
        // A zero count shows the no-record alert and returns before any session or redirect
        // change; only zero is guarded, so a negative count still reaches the redirect.
        if (Counts == 0)
        {
            Message(rm.GetString("Alert_Norecordfound", ci));
            return;
        }
        // Sets the leave button's client-side click script so that form submits from that button
        // target a new window.
        btnLeaveApproved.OnClientClick = "document.forms[0].target = '_blank';";
        // The leave view gets the session's parent level, and the raw text of txtFrom as both
        // From_Date and To_Date, so the report covers the single chosen day.
        int LevelId = Convert.ToInt32(Session["parentLevelId"]);
        // The isDashBoard flag is stored before redirecting, so it is already in session when the
        // target view is requested.
        Session["isDashBoard"] = "Yes";
        // A payrollConfig of 1 selects the _Angler variant of the leave sanction view, and any
        // other value selects the standard one. Both get the same query string, ending with
        // SelectedShift, and Redirect with false lets the page lifecycle continue instead of
        // ending the response here.
        if (payrollConfig == 1)
            Response.Redirect("Transactions/TA_UI_Transactions_LeaveSanctionView_Angler.aspx?LevelId=" + LevelId + "&Status=" + status + "&From_Date=" + txtFrom.Text + "&To_Date=" + txtFrom.Text + "&strSwipeCardNo=&strEmployeeName=&strEmployeeCodeId=&Shift=" + SelectedShift, false);
        else
            Response.Redirect("Transactions/TA_UI_Transactions_LeaveSanctionView.aspx?LevelId=" + LevelId + "&Status=" + status + "&From_Date=" + txtFrom.Text + "&To_Date=" + txtFrom.Text + "&strSwipeCardNo=&strEmployeeName=&strEmployeeCodeId=&Shift=" + SelectedShift, false);
    }

    protected void LoadOnduty(string status, int Counts)
    {
        // Same zero-count guard as LoadLeave: alert and return, with no session change.
        if (Counts == 0)
        {
            Message(rm.GetString("Alert_Norecordfound", ci));
            return;
        }
        Session["isDashBoard"] = "Yes";
        // Every status, Approved or otherwise, goes to the same on-duty sanction view with the
        // status in the query string. Unlike leave and permission, no LevelId is sent, and
        // EmpCategory and EmpType are passed as 0.
        switch (status)
        {
            case "Approved":
                Response.Redirect("Transactions/TA_UI_Transactions_OnDutySanctionView.aspx?EmpId=&EmpName=&EmpCategory=0&EmpType=0&FromDate=" + txtFrom.Text + "&ToDate=" + txtFrom.Text + "&Status=" + status + "&SwipeCard=&Shift=" + SelectedShift + "", false);
                break;
            default:
                Response.Redirect("Transactions/TA_UI_Transactions_OnDutySanctionView.aspx?EmpId=&EmpName=&EmpCategory=0&EmpType=0&FromDate=" + txtFrom.Text + "&ToDate=" + txtFrom.Text + "&Status=" + status + "&SwipeCard=&Shift=" + SelectedShift + "", false);
                break;
        }
    }


    protected void LoadPermission(string status, int Counts)
    {
        // Same zero-count guard as the other drill-down methods.
        if (Counts == 0)
        {
            Message(rm.GetString("Alert_Norecordfound", ci));
            return;
        }
        // Convert.ToInt32 turns a missing parentLevelId into 0, so the views would receive
        // LevelId=0. This local also hides the page's LevelId member within the method.
        int LevelId = Convert.ToInt32(Session["parentLevelId"]);
        Session["isDashBoard"] = "Yes";
        // Approved permissions open the sanction view, while Forwarded, Pending or any other
        // status opens the bulk sanction page. In both cases a payrollConfig of 1 picks the
        // _Angler variant.
        switch (status)
        {
            case "Approved":
                if (payrollConfig == 1)
                {
                    Response.Redirect("Transactions/TA_UI_Transactions_PermissionSanctionView_Angler.aspx?LevelId=" + LevelId + "&Status=" + status + "&From_Date=" + txtFrom.Text + "&To_Date=" + txtFrom.Text + "&strSwipeCardNo=&strEmployeeName=&strEmployeeCodeId=&Shift=" + SelectedShift, false);
                }
                else
                {
                    Response.Redirect("Transactions/TA_UI_Transactions_PermissionSanctionView.aspx?LevelId=" + LevelId + "&Status=" + status + "&From_Date=" + txtFrom.Text + "&To_Date=" + txtFrom.Text + "&strSwipeCardNo=&strEmployeeName=&strEmployeeCodeId=&Shift=" + SelectedShift, false);
                }
                break;
            default:
                if (payrollConfig == 1)
                {
                    Response.Redirect("Transactions/TA_UI_Transactions_PermissionBulkSanction_Angler.aspx?LevelId=" + LevelId + "&Status=" + status + "&From_Date=" + txtFrom.Text + "&To_Date=" + txtFrom.Text + "&strSwipeCardNo=&strEmployeeName=&strEmployeeCodeId=&Shift=" + SelectedShift, false);
                }
                else
                {
                    Response.Redirect("Transactions/TA_UI_Transactions_PermissionBulkSanction.aspx?LevelId=" + LevelId + "&Status=" + status + "&From_Date=" + txtFrom.Text + "&To_Date=" + txtFrom.Text + "&strSwipeCardNo=&strEmployeeName=&strEmployeeCodeId=&Shift=" + SelectedShift, false);
                }
                break;
        }
    }

    protected void btnOndutyApproved_Click(object sender, EventArgs e)
    {
        try
        {
            // Shared by the on-duty status links. The sender must be a LinkButton whose
            // CommandArgument names the status and whose Text holds the count, so a Pending link
            // showing 5 calls LoadOnduty("Pending", 5). An unknown CommandArgument does nothing,
            // and a failed cast or non-numeric text is caught and shown through Message.
            LinkButton Button = (LinkButton)sender;
            switch (Button.CommandArgument)
            {
                case "Approved":
                    LoadOnduty("Approved", Convert.ToInt32(Button.Text));
                    break;
                case "Forwarded":
                    LoadOnduty("Forwarded", Convert.ToInt32(Button.Text));
                    break;
                case "Pending":
                    LoadOnduty("Pending", Convert.ToInt32(Button.Text));
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }

    protected void btnLeaveApproved_Click(object sender, EventArgs e)
    {
        try
        {
            // Works like btnOndutyApproved_Click but routes to LoadLeave. The link's Text must
            // parse as a number, and a zero count then ends in the no-record alert instead of a
            // redirect.
            LinkButton Button = (LinkButton)sender;
            switch (Button.CommandArgument)
            {
                case "Approved":
                    LoadLeave("Approved", Convert.ToInt32(Button.Text));
                    break;
                case "Forwarded":
                    LoadLeave("Forwarded", Convert.ToInt32(Button.Text));
                    break;
                case "Pending":
                    LoadLeave("Pending", Convert.ToInt32(Button.Text));
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
}
