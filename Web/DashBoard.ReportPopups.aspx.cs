/*
 * Dashboard link buttons are turned into detail loads or report popups. The two click handlers
 * read the clicked LinkButton's CommandName (the request category) and CommandArgument (the
 * status). They hand that status, plus the button text parsed as an integer, to LoadLeave,
 * LoadOnduty or LoadPermission. getReport takes a report key and a count and stops with a message
 * when the count is zero. Otherwise it builds a script block that calls window.open on the report
 * viewer page. The query string is made from the date box, the shift list, a level filter and
 * several session values, and the block is written straight into the response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Resources;
public partial class DashBoard : Base.BasePage
{
    /// <summary>
    /// The clicked button is routed on two keys: CommandName picks the loader and CommandArgument
    /// picks the status. For example, CommandName "Onduty", CommandArgument "Pending" and Text "7"
    /// give LoadOnduty("Pending", 7). The string matches are case-sensitive, and any name or
    /// argument not listed falls through and does nothing.
    /// </summary>
    protected void btnBoardApproved_Click(object sender, EventArgs e)//Leave,Onduty,Permission
    {
        // The cast of sender and the Convert.ToInt32 parse of the button text can both throw: a
        // sender that is not a LinkButton, or text that is not a whole number. Either failure
        // lands in the catch below instead of breaking the postback.
        try
        {
            LinkButton btn = (LinkButton)sender;
            // CommandName must equal "Leave", "Onduty" or "Permission" exactly; each inner switch
            // then reads CommandArgument the same way.
            switch (btn.CommandName)
            {
                case "Leave":
                    switch (btn.CommandArgument)
                    {
                        case "Approved": LoadLeave("Approved", Convert.ToInt32(btn.Text)); break;
                        case "Forwarded": LoadLeave("Forwarded", Convert.ToInt32(btn.Text)); break;
                        case "Pending": LoadLeave("Pending", Convert.ToInt32(btn.Text)); break;
                        default: break;
                    }
                    break;
                case "Onduty":
                    switch (btn.CommandArgument)
                    {
                        case "Approved": LoadOnduty("Approved", Convert.ToInt32(btn.Text)); break;
                        case "Forwarded": LoadOnduty("Forwarded", Convert.ToInt32(btn.Text)); break;
                        case "Pending": LoadOnduty("Pending", Convert.ToInt32(btn.Text)); break;
                        default: break;
                    }
                    break;
                case "Permission":
                    switch (btn.CommandArgument)
                    {
                        case "Approved": LoadPermission("Approved", Convert.ToInt32(btn.Text)); break;
                        case "Forwarded": LoadPermission("Forwarded", Convert.ToInt32(btn.Text)); break;
                        case "Pending": LoadPermission("Pending", Convert.ToInt32(btn.Text)); break;
                        default: break;
                    }
                    break;
                default: break;
            }   

        }
        catch (Exception ex)
        {
            // The full exception text, stack trace included, goes to the base page's Message
            // method; nothing is rethrown, so the page carries on rendering.
            base.Message(ex.ToString());
        }
    }
    /// <summary>
    /// This does the same job as the Permission branch of the handler above, but it never reads
    /// CommandName. Any button wired to it loads permission data, whatever category it names.
    /// </summary>
    protected void btnPermissionApproved_Click(object sender, EventArgs e)
    {
        try
        {
            LinkButton btn = (LinkButton)sender;
            // Only "Approved", "Forwarded" and "Pending" lead to a load; other arguments leave the
            // page unchanged.
            switch (btn.CommandArgument)
            {
                case "Approved": LoadPermission("Approved", Convert.ToInt32(btn.Text)); break;
                case "Forwarded": LoadPermission("Forwarded", Convert.ToInt32(btn.Text)); break;
                case "Pending": LoadPermission("Pending", Convert.ToInt32(btn.Text)); break;
                default: break;
            }

        }
        catch (Exception ex)
        {
            base.Message(ex.ToString());
        }
    }

    /// <summary>
    /// ReportName picks one case of the switch below. countvalue is only tested against zero and is
    /// never put into the URL, so any non-zero count, even a negative one, opens the report. Unlike
    /// the click handlers, this method has no try block, so parse errors reach the caller.
    /// </summary>
    protected void getReport(string ReportName, int countvalue)
    {
        if (countvalue == 0)
        {

            // When the count is zero, the method shows the text found under the resource key and
            // empties the src attribute of exportData. It then returns before any script is
            // written, so no popup opens.
            base.Message(rm.GetString("Alert_Thereisnorecord", ci));

            exportData.Attributes.Add("src", "");
            return;
        }
        // intIndividualUser is a class member, so the check result stays on the page instance
        // after this call. A result of one or more limits the report to the session's own employee
        // code; otherwise empid is sent empty.
        intIndividualUser = objCheckUser.CheckIndividualUser(Convert.ToString(Session["UserGroupName"]));
        string sEmpId = "";
        if (intIndividualUser >= 1)
        {
            sEmpId = Convert.ToString(Session["EmployeeCodeId"]);
        }
        else
        {
            sEmpId = "";
        }

        string fromDate;
        // The text typed in txtFrom is reformatted with the session's date format through
        // DateConvertion.
        string sDateFormat = Convert.ToString(Session["MDateFormat"]);
        fromDate = txtFrom.Text;
            fromDate = objCommon.DateConvertion(sDateFormat, fromDate);
        // EscapeDataString percent-encodes the converted date so characters such as '/' travel
        // safely in the query string (a '/' becomes %2F). A null result from the conversion is
        // sent as an empty value.
        fromDate = Uri.EscapeDataString(fromDate ?? "");
        // A shift list value that is not numeric throws a FormatException here, and it is not
        // caught inside this method.
        int shiftId = Convert.ToInt32(ddlShift.SelectedValue);
        // The level filter string comes from the session's parentLevelId and LevelRights. It is
        // added to the URL exactly as returned, without encoding.
        string selectedFilter = rptcommon.getNodes(Convert.ToInt32(Session["parentLevelId"]), Convert.ToString(Session["LevelRights"]));
        string sJvascript = "";

        // The response text starts with a doctype and an IE compatibility meta tag, followed by
        // the opening script tag; every case below adds one window.open call between that tag and
        // the closing tag.
        sJvascript += "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>";
        sJvascript += "<meta http-equiv='X-UA-Compatible' content='IE=edge' />";
        sJvascript += "<script language='javascript'>";
        // Every case passes the same value as dtFrom and dtTo, so each report covers the single
        // day typed in txtFrom. A ReportName with no matching case still writes the header and an
        // empty script, so nothing opens.
        switch (ReportName)
        {


            case "Absentees":
                // absentType is fixed at 3 for the dashboard's absentee popup, and the ReportName
                // sent is the literal "Absentees".
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Absentees&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=True&SwipeCard=&Designation=0&Gender=Both" + "&absentType=3" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                   
                break;
            // The "Leave_Angler" and "Leave" keys share one URL and pass the key through as
            // ReportName unchanged. Both ask for all leave types with Status=Approved and a
            // detailed layout.
            case "Leave_Angler":
            case "Leave":
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=" + ReportName + "&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=true" + "&LeaveType=All" + "&Status=Approved&SwipeCard=&Designation=0&Gender=Both&LeaveReportType=Details" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;
            case "MonthlyAttendance":
                // The MonthlyAttendance report is asked for with isPresentReport=1 and tagged with
                // Dashboard=MonthlyAtt.
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=" + ReportName + "&isPresentReport=1&MonthlydataLoadingVer=0" + "&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&MinWorkHours=&SwipeCard=&Designation=0&Gender=Both" + "&Dashboard=MonthlyAtt" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;

            case "LateEntry":
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=LateEntry&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=Normal&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;

            case "Punctuality":
                // Punctuality and Absentees send Normal=True, while LateEntry and EarlyExit send
                // Normal=Normal; the value is passed on as written.
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Punctuality&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=True&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;

            case "EarlyExit":
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=EarlyExit&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=Normal&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;

            case "OnDutyEntry":
                // The on-duty report asks only for entries with Status=Approved.
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=OnDutyEntry&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Status=Approved&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;
            case "AttendanceSummary":
                // The AttendanceSummary key opens the same MonthlyAttendance report. It differs
                // only in sending isPresentReport=0 and no Dashboard parameter.
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=MonthlyAttendance" + "&isPresentReport=0&MonthlydataLoadingVer=0" + "&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0" + "&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&MinWorkHours=&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;

            case "ShiftNotAllocated":
                // This popup opens nearer the top-left corner (left=10px, top=60px) than the
                // others. ParentLevelId is concatenated without ToString, which produces the same
                // text.
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ShiftNotAllocated&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&SwipeCard=&Designation=0&Gender=Both" + "','','left=10px, top=60px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;

            case "LessHoursWorked":
                // LessHoursWorked_SummaryOrDetail=D asks the viewer for the detail form of this
                // report.
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=LessHoursWorked&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&SwipeCard=&Designation=0&LessHoursWorked_SummaryOrDetail=D&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;

            case "OverTime":
                // The OverTime report also sends SanctionType=OverTime and limits the rows to
                // Status=Approved.
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=OverTime&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&SanctionType=OverTime&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Status=Approved&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;
            case "Discrepancy":
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Discrepancy&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;
            case "NonProcessedData":
                // The NonProcessedData key opens the RawData report, and it is the only case that
                // sends no shft, Level or GradeLevel. It adds RawDataDashboard=1 and
                // ProcessType=2.
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=RawData&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&EmpName=&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&Designation=0&Gender=Both" + "&RawDataDashboard=" + 1 + "&ProcessType=2" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;

            case "Blocking 240Days":
                // The key, space included, is copied into ReportName as it stands.
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Blocking 240Days&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=True&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";

                break;

            // The 8, 9 and 10 day and "all days" keys all open the ContinuosWorking report. Only
            // Normal differs between them (8Days, 9Days, 10Days, AllDays); the keys are the
            // export buttons' names, which GetDataCountValue passes in.
            case "8DaysWorking":
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ContinuosWorking&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=8Days&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;
            case "9DaysWorking":
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ContinuosWorking&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=9Days&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;
            case "10DaysWorking":
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ContinuosWorking&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=10Days&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;
            case "ContinuosDaysWokring":
                // The ContinuosDaysWokring key is matched with that exact spelling and sends
                // Normal=AllDays.
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ContinuosWorking&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=AllDays&SwipeCard=&Designation=0&Gender=Both" + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;
            case "ContinuosWorking":
                // This case sends Normal=True and appends the class member reportTypes, whose
                // value is set outside this method.
                sJvascript += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ContinuosWorking&dtFrom=" + fromDate + "&dtTo=" + fromDate + "&empid=" + sEmpId + "&shft=" + shiftId + "&EmpName=&Level=" + selectedFilter + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]).ToString() + "&UserGroupName=" + Convert.ToString(Session["UserGroupName"]) + "&GradeLevel=" + Convert.ToString(Session["GradeLevel"]) + "&Normal=True&SwipeCard=&Designation=0&Gender=Both&reportTypes=" + reportTypes + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                break;
        }

        sJvascript += "</script>";
        // The script is written straight into the response with Response.Write, not registered
        // through the page's script manager, so its place in the output depends on when this
        // method runs.
        Response.Write(sJvascript);
    }
}
