/*
 * Handles the report links on two dashboard grids and the two buttons that switch the dashboard
 * layout. Each grid's RowDeleting handler reads a report name and a count from hidden fields in
 * the clicked row. When the count is nonzero, it builds a report viewer query string from the From
 * date box, the shift list and several session values, then writes a script that opens that page
 * in a popup window. Both grid handlers share the same steps for the employee filter, the date and
 * the Level string, and differ only in which report names they map. The button handlers show or
 * hide trDashboard and record the chosen layout in ViewState and Session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BusinessAccessLayer;
using System.Resources;


public partial class DashBoard : Base.BasePage
{
    /// <summary>
    /// The grid's Delete command serves as a row action here. e.RowIndex selects the clicked row,
    /// and the handler only builds and writes a popup script; it removes no data.
    /// </summary>
    protected void dgrdException_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // The row template must contain hidden fields with these exact IDs, because FindControl
        // looks them up by name.
        HiddenField hdfReportname = (HiddenField)dgrdException.Rows[e.RowIndex].FindControl("hdfReportname");
        HiddenField hdfCount = (HiddenField)dgrdException.Rows[e.RowIndex].FindControl("hdfCount");
        // Convert.ToInt32 throws on a non-numeric value. A null string converts to 0, which takes
        // the no-record branch.
        int count = Convert.ToInt32(hdfCount.Value);
        // A zero count skips the popup and shows the Alert_Norecordfound message instead.
        if (count != 0)
        {
            // The result is stored in the shared intIndividualUser field. A value of 1 or more
            // restricts the report to the session's own EmployeeCodeId; otherwise empid is sent
            // empty.
            intIndividualUser = objCheckUser.CheckIndividualUser(Convert.ToString(Session["UserGroupName"]));
            String EmployeeCodeId;
            if (intIndividualUser >= 1)
            {
                EmployeeCodeId = Convert.ToString(Session["EmployeeCodeId"]);
            }
            else
            {
                EmployeeCodeId = "";
            }
            String reportname = hdfReportname.Value;
            String day;
            // The From date is converted using the session's date format and URL-encoded once.
            // That single value is then sent as both dtFrom and dtTo, so every report opened here
            // covers one day.
            String mDateFormat = Convert.ToString(Session["MDateFormat"]);
            day = txtFrom.Text;
            day = HttpUtility.UrlEncode(objCommon.DateConvertion(mDateFormat, day));
            // This throws if the shift list's selected value is not an integer.
            int shft = Convert.ToInt32(ddlShift.SelectedValue);

            string Level = "";
            // Level is built from the session's parent level id and level rights. A missing
            // parentLevelId converts to 0, both here and in the ParentLevelId parameter.
            Level = rptcommon.getNodes(Convert.ToInt32(Session["parentLevelId"]), Convert.ToString(Session["LevelRights"]));

            // Response.Write in a postback event runs before the page renders. So this text,
            // including its DOCTYPE and meta tag, comes ahead of the page's own markup in the
            // response.
            String strscript = "";
            strscript += "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>";
            strscript += "<meta http-equiv='X-UA-Compatible' content='IE=edge' />";
            strscript += "<script language='javascript'>";
            // Report names are compared exactly and case-sensitively. A name that matches no
            // branch leaves an empty script block, so no window opens.
            if (reportname == "MonthlyAttendance")
            {
                // Only this branch adds Dashboard=MonthlyAtt. Every popup uses a blank window name
                // with the same fixed position and size.
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=" + reportname + "&MonthlydataLoadingVer=0" + "&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&shft=" + shft + "&EmpName=" + "" + "&Level=" + Level + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&MinWorkHours=" + "&SwipeCard=&Designation=0&Gender=Both&Dashboard=" + "MonthlyAtt" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            else if (reportname == "Absentees")
            {
                // Absentees is requested with Normal=True and absentType=3, together with the
                // shared filter defaults: EmpCategory=0, EmpType=0, Designation=0 and Gender=Both.
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Absentees" + "&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&shft=" + shft + "&EmpName=" + "" + "&Level=" + Level + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=True" + "&SwipeCard=&Designation=0&Gender=Both&absentType=3" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            else if (reportname == "Leave_Angler" || reportname == "Leave")
            {
                // Both row names share this branch and pass their own name through as ReportName.
                // The request is limited to approved leave of all types, in detail form.
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=" + reportname + "&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&shft=" + shft + "&EmpName=" + "" + "&Level=" + Level + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=true&LeaveType=All&Status=Approved&SwipeCard=&Designation=0&Gender=Both" + "&LeaveReportType=Details" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            else if (reportname == "OnDuty")
            {
                // The row name OnDuty maps to the OnDutyEntry report, limited to approved entries.
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=OnDutyEntry" + "&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&shft=" + shft + "&EmpName=" + "" + "&Level=" + Level + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Status=Approved" + "&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            else if (reportname == "AttendanceSummary")
            {
                // AttendanceSummary reuses the MonthlyAttendance report with the same
                // MonthlydataLoadingVer and MinWorkHours parameters, but without the Dashboard
                // flag that the MonthlyAttendance branch sends.
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=MonthlyAttendance&MonthlydataLoadingVer=0&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&shft=" + shft + "&EmpName=" + "" + "&Level=" + Level + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&MinWorkHours=" + "&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            else if (reportname == "Punctuality")
            {
                // Punctuality sends Normal=True, the same as Absentees.
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Punctuality" + "&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&shft=" + shft + "&EmpName=" + "" + "&Level=" + Level + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=True" + "&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            strscript += "</script>";
            Response.Write(strscript);
        }
        else
        {
            // rm and ci supply the resource manager and culture used for the localized alert text.
            this.Message(rm.GetString("Alert_Norecordfound", ci));
        }
    }

    /// <summary>
    /// This follows the same flow as the exception grid handler. The report name comes from
    /// hdfLeaveReportname, and the names map to a different set of reports.
    /// </summary>
    protected void dgdLeaveDetails_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        HiddenField hdfLeaveReportname = (HiddenField)dgdLeaveDetails.Rows[e.RowIndex].FindControl("hdfLeaveReportname");
        HiddenField hdfCount = (HiddenField)dgdLeaveDetails.Rows[e.RowIndex].FindControl("hdfCount");
        // As in the other grid handler, a count of zero shows the no-record alert, and any other
        // value builds the popup.
        int count = Convert.ToInt32(hdfCount.Value);
        if (count != 0)
        {
            // The same individual-user check decides whether empid carries the session's employee
            // code or stays empty.
            intIndividualUser = objCheckUser.CheckIndividualUser(Convert.ToString(Session["UserGroupName"]));
            String EmployeeCodeId;
            if (intIndividualUser >= 1)
            {
                EmployeeCodeId = Convert.ToString(Session["EmployeeCodeId"]);
            }
            else
            {
                EmployeeCodeId = "";
            }
            String reportname = hdfLeaveReportname.Value;
            String day;
            String mDateFormat = Convert.ToString(Session["MDateFormat"]);
            day = txtFrom.Text;
            // dtFrom and dtTo again carry the identical converted, encoded date.
            day = HttpUtility.UrlEncode(objCommon.DateConvertion(mDateFormat, day));
            int shft = Convert.ToInt32(ddlShift.SelectedValue);

            string Level = "";
            Level = rptcommon.getNodes(Convert.ToInt32(Session["parentLevelId"]), Convert.ToString(Session["LevelRights"]));

            String strscript = "";
            strscript += "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>";
            strscript += "<meta http-equiv='X-UA-Compatible' content='IE=edge' />";
            strscript += "<script language='javascript'>";
            // A name that matches none of these branches also writes a script block with no
            // window.open call.
            if (reportname == "LateEntry")
            {
                // LateEntry and EarlyExit differ only in ReportName; both send Normal=Normal.
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=LateEntry" + "&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&shft=" + shft + "&EmpName=" + "" + "&Level=" + Level + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=Normal" + "&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            else if (reportname == "EarlyExit")
            {
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=EarlyExit" + "&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&shft=" + shft + "&EmpName=" + "" + "&Level=" + Level + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=Normal" + "&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            else if (reportname == "LessHoursWorked")
            {
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ShiftNotAllocated" + "&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&shft=" + shft + "&EmpName=" + "" + "&Level=" + Level + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&SwipeCard=&Designation=0&LessHoursWorked_SummaryOrDetail=D&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            else if (reportname == "OverTime")
            {
                // OverTime adds SanctionType=OverTime and limits the report to approved records.
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=OverTime&SanctionType=OverTime&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&shft=" + shft + "&EmpName=" + "" + "&Level=" + Level + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Status=Approved" + "&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            else if (reportname == "Discrepancy")
            {
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Discrepancy" + "&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&shft=" + shft + "&EmpName=" + "" + "&Level=" + Level + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            else if (reportname == "Non Process")
            {
                // Non Process opens the RawData report with RawDataDashboard=1 and ProcessType=2.
                // It sends neither shft nor Level, so the selected shift and the level string are
                // not passed to this report.
                strscript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=RawData" + "&dtFrom=" + day + "&dtTo=" + day + "&empid=" + EmployeeCodeId + "&EmpName=" + "" + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&Designation=0&Gender=Both" + "&RawDataDashboard=" + 1 + "&ProcessType=2" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
            }
            strscript += "</script>";
            // As in the exception grid handler, the script is written straight into the response
            // ahead of page rendering.
            Response.Write(strscript);
        }
        else
        {
            this.Message(rm.GetString("Alert_Norecordfound", ci));
        }
    }

    /// <summary>
    /// Removing the inline display style lets trDashboard render with its default display. The
    /// layout name is stored in ViewState for this page's postbacks and in Session so it is still
    /// available beyond this page.
    /// </summary>
    protected void btnGridView_Click(object sender, EventArgs e)
    {
        try
        {
            trDashboard.Style.Remove("display");
            ViewState["Board"] = "GridView";
            Session["SessionDashboardType"] = "GridView";
        }
        catch (Exception ex)
        {
            // Any exception is shown through Message using ex.ToString(), which includes the stack
            // trace.
            this.Message(ex.ToString());
        }
    }
    /// <summary>
    /// This reverses the grid view button: it hides trDashboard with display:none and records
    /// Bootstrap in both ViewState and Session.
    /// </summary>
    protected void btnDashBoard_Click(object sender, EventArgs e)
    {
        try
        {
            trDashboard.Style.Add("display", "none");
            ViewState["Board"] = "Bootstrap";
            Session["SessionDashboardType"] = "Bootstrap";
        }
        catch (Exception ex)
        {
            // Failures here are reported the same way as in the grid view button, through Message
            // with the full exception text.
            this.Message(ex.ToString());
        }
    }
}
