/*
 * Exports one dashboard report for a single chosen date, either as a PDF shown in a popup window
 * or as an Excel download. ExportXLPDF takes its filters from session values and page controls
 * (the date box and the shift list), then branches on the report name. For PDF it builds an inline
 * script of window.open calls that pass the filters in the query string of the report viewer page,
 * and writes that script to the response. For Excel it fetches a DataSet through the matching
 * rptEmp method and passes it to ExportToExcel. The field strEmpAutoId is set here from session
 * before any fetch uses it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Resources;

public partial class DashBoard : Base.BasePage
{
    /// <summary>
    /// Runs one export for ReportName, in the format given by ExportType. A value of exactly "PDF"
    /// builds the viewer popup, and any other value goes down the Excel branch. countvalue is the
    /// record count the caller already has, and it only decides whether the export runs at all.
    /// </summary>
    protected void ExportXLPDF(string ReportName, int countvalue, string ExportType)
    {

        // When Session["ReportsBasedOn"] is missing, strEmpAutoId is left untouched and keeps
        // whatever value the field already holds. Only the exact string "False" resets it to "0".
        // Any other value copies the session's EmpAutoID.
        if (Session["ReportsBasedOn"] != null)
        {
            if (Convert.ToString(Session["ReportsBasedOn"]) == "False")
            {
                strEmpAutoId = "0";
            }
            else
            {
                strEmpAutoId = Convert.ToString(Session["EmpAutoID"]);
            }
        }


        // A zero count shows the localized "no record" alert and does nothing else. No script is
        // written even when PDF was asked for.
        if (countvalue == 0)
        {
            Message(rm.GetString("Alert_Thereisnorecord", ci));
        }
        else
        {
            // CheckIndividualUser looks at the session's user group. A result of 1 or more narrows
            // every report to the session's own EmployeeCodeId. Otherwise the employee filter is
            // an empty string.
            intIndividualUser = objCheckUser.CheckIndividualUser(Convert.ToString(Session["UserGroupName"]));

            String strEmpId;
            if (intIndividualUser >= 1)
            {
                strEmpId = Convert.ToString(Session["EmployeeCodeId"]);
            }
            else
            {
                strEmpId = "";
            }

            DataSet ds = new DataSet();
            String dtFrom;
            // The date box text is read in the user's own date pattern from
            // Session["MDateFormat"]. DateConvertion turns it into the form the reports take. That
            // one converted value is later passed as both start and end date, so every export
            // covers a single day.
            string UserPattern = Convert.ToString(Session["MDateFormat"]);
            dtFrom = txtFrom.Text;
            dtFrom = objCommon.DateConvertion(UserPattern, dtFrom);
            // SelectedValue must parse as an integer, or Convert.ToInt32 throws a FormatException.
            int intShift = Convert.ToInt32(ddlShift.SelectedValue);
            // The level filter string is built by getNodes from the session's parent level and
            // level rights. It is then sent to the viewer and to most data fetches.
            string level = rptcommon.getNodes(Convert.ToInt32(Session["parentLevelId"]), Convert.ToString(Session["LevelRights"]));
            // Each free-text value embedded in a query string is URL-encoded, so that spaces or
            // '&' characters cannot split or add parameters. The shift number and parentLevelId
            // are integers and are appended without encoding.
            string urlFrom = HttpUtility.UrlEncode(dtFrom);
            string urlEmpId = HttpUtility.UrlEncode(strEmpId);
            string urlLevel = HttpUtility.UrlEncode(level);
            string urlUserGroup = HttpUtility.UrlEncode(Convert.ToString(Session["UserGroupName"]));
            string urlGradeLevel = HttpUtility.UrlEncode(Convert.ToString(Session["GradeLevel"]));

            // s gathers script only in the PDF path. For Excel it stays empty and is never
            // written.
            string s = "";
            if (ExportType == "PDF")
            {
                // The doctype, the IE edge-mode meta tag and an opening script tag come first, so
                // that each case below only appends a window.open statement.
                s += "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>";
                s += "<meta http-equiv='X-UA-Compatible' content='IE=edge' />";
                s += "<script language='javascript'>";
            }
            // Report names are matched exactly and are case-sensitive. A name with no case exports
            // nothing. In the PDF path an empty script block is still written.
            switch (ReportName)
            {
                case "Absentees":
                    if (ExportType == "PDF")
                    {
                        // absentType=3 in the viewer URL lines up with the 3 passed to
                        // SelectAbsent in the Excel branch, so both formats ask for the same kind
                        // of absence.
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Absentees&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Normal=True&SwipeCard=&Designation=0&Gender=Both&absentType=3&isPDFExcel=" + ExportType + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {
                        
                        // The arguments are positional. The same converted date fills both range
                        // slots, "Both" is the gender filter, and strEmpAutoId must hold a numeric
                        // string, or Convert.ToInt64 throws a FormatException.
                        DataSet newds = rptEmp.SelectAbsent(dtFrom, dtFrom, strEmpId, intShift, "", level, 0, 0, System.Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]),"", Convert.ToInt32(Session["parentLevelId"]), 0, "Both", 3, Convert.ToInt64(strEmpAutoId), 1, 0);
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "Leave":
                case "Leave_Angler":
                    if (ExportType == "PDF")
                    {
                        // ReportName is passed through as is, so "Leave" and "Leave_Angler" each
                        // reach the viewer under their own name. Both ask for approved leave of
                        // all types in the detail layout.
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=" + ReportName + "&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Normal=true&LeaveType=All&Status=Approved&SwipeCard=&Designation=0&Gender=Both&LeaveReportType=Details&isPDFExcel=" + ExportType + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {
                        
                        DataSet newds = rptEmp.SelectLeave(dtFrom, dtFrom, strEmpId, intShift, "", level, "All", "Approved", 0, 0, Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]),"", Convert.ToInt32(Session["parentLevelId"]), 0, "Both", Convert.ToInt32(strEmpAutoId));
                        // Both leave names fetch the same data. Renaming Leave_Angler here means
                        // the Excel export always carries the name "Leave".
                        if (ReportName == "Leave_Angler")
                            ReportName = "Leave";

                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "MonthlyAttendance":
                case "AttendanceSummary":
                    if (ExportType == "PDF")
                    {
                        // Both names open the viewer with Dashboard=MonthlyAtt. Only
                        // isPresentReport and the ReportName sent differ.
                        switch (ReportName)
                        {
                            case "MonthlyAttendance":
                                s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?Dashboard=MonthlyAtt&isPresentReport=1&ReportName=" + ReportName + "&MonthlydataLoadingVer=0&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&MinWorkHours=&SwipeCard=&Designation=0&Gender=Both&isPDFExcel=" + ExportType + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                                break;
                            case "AttendanceSummary":
                                // AttendanceSummary opens the viewer as MonthlyAttendance with
                                // isPresentReport=0, while the MonthlyAttendance case sends
                                // isPresentReport=1.
                                s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?Dashboard=MonthlyAtt&isPresentReport=0&ReportName=MonthlyAttendance&MonthlydataLoadingVer=0&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&MinWorkHours=&SwipeCard=&Designation=0&Gender=Both&isPDFExcel=" + ExportType + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                                break;

                        }
                    }
                    else
                    {
                        DataSet newds = new DataSet();
                        switch (ReportName)
                        {
                            case "MonthlyAttendance":
                                {
                                    // When the session package ID is exactly "161",
                                    // SelectMonthlyAttendance_Torveza is used and its result is
                                    // exported unfiltered under the name MonthlyAttendance.
                                    // parentLevelId is converted to Int16 here, so values outside
                                    // -32768 to 32767 raise an OverflowException.
                                    if (Convert.ToString(Session["packageID"]) != "" && Convert.ToString(Session["packageID"]) == "161")
                                    {
                                        newds = rptEmp.SelectMonthlyAttendance_Torveza("", dtFrom, dtFrom, "", level, strEmpId, 0, 0, Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]), "", System.Convert.ToInt16(Session["parentLevelId"]), 0, "Both", intShift, 0, Convert.ToInt64(strEmpAutoId), 1, 0);
                                        ExportToExcel(ReportName, newds, txtFrom.Text);
                                    }
                                    else
                                    {


                                        // Every other package fetches from the
                                        // Proc_TA_RptMonthlyAttendance procedure. Only the rows
                                        // that show presence are exported, under the name
                                        // "Present".
                                        newds = rptEmp.SelectMonthlyAttendanceReport("Proc_TA_RptMonthlyAttendance", "", dtFrom, dtFrom, "", level, strEmpId, 0, 0, Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]),"", Convert.ToInt32(Session["parentLevelId"]), 0, "Both", intShift, 0, Convert.ToInt64(strEmpAutoId), 0, 0);
                                        // If the fetch returns no table, or its first table has no
                                        // rows, nothing is exported and no message is shown.
                                        if (newds.Tables.Count > 0)
                                        {

                                            if (newds.Tables[0].Rows.Count > 0)
                                            {

                                                // The filter keeps rows whose FIRSTSESSION equals
                                                // one of four exact strings. Two of them end in "
                                                // #", and one of those has a double space before the
                                                // '#'. A value with any other spacing or wording is
                                                // dropped.
                                                newds.Tables[0].DefaultView.RowFilter = "FIRSTSESSION='Present (On Duty)' or FIRSTSESSION='Present (On Duty)  #' or FIRSTSESSION='Present' or FIRSTSESSION='Present #' ";
                                                // AcceptChanges commits any pending row changes in
                                                // the data set before the filtered rows are copied.
                                                newds.AcceptChanges();
                                                // ToTable copies only the rows visible through the
                                                // filter into a new DataTable and leaves the fetched
                                                // table as it was. The copy belongs to no DataSet,
                                                // so it can be added to a fresh one, which is what
                                                // ExportToExcel takes.
                                                DataTable dtPrecount = newds.Tables[0].DefaultView.ToTable();
                                                DataSet newdPrecount = new DataSet();
                                                newdPrecount.Tables.Add(dtPrecount);
                                                // Inside this case the name is always
                                                // MonthlyAttendance, so the filtered export is
                                                // always named "Present".
                                                if (ReportName == "MonthlyAttendance")
                                                {
                                                    ReportName = "Present";
                                                }
                                                ExportToExcel(ReportName, newdPrecount, txtFrom.Text);
                                            }
                                        }
                                    }
                                }
                                break;
                            case "AttendanceSummary":
                                {
                                    // The export is named "Attendance Summary", with a space. It
                                    // uses the same procedure and arguments as the Present export,
                                    // but with no row filter and no empty-table check.
                                    if (ReportName == "AttendanceSummary")
                                    {
                                        ReportName = "Attendance Summary";
                                    }
                                    newds = rptEmp.SelectMonthlyAttendanceReport("Proc_TA_RptMonthlyAttendance", "", dtFrom, dtFrom, "", level, strEmpId, 0, 0, Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]),"", Convert.ToInt32(Session["parentLevelId"]), 0, "Both", intShift, 0, Convert.ToInt64(strEmpAutoId), 0, 0);

                                    ExportToExcel(ReportName, newds, txtFrom.Text);
                                }
                                break;
                        }
                    }
                    break;
                case "LateEntry":
                    if (ExportType == "PDF")
                    {
                        // LateEntry sends Normal=Normal to the viewer. The Excel fetch passes 1
                        // and an empty string in the matching trailing slots.
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=LateEntry&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Normal=Normal&SwipeCard=&Designation=0&Gender=Both&isPDFExcel=" + ExportType + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {

                        DataSet newds = rptEmp.SelectLateInstanceReport(strEmpId, level, dtFrom, dtFrom, "", intShift, 0, 0, Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]), "", Convert.ToInt32(Session["parentLevelId"]), 0, "Both", Convert.ToInt64(strEmpAutoId), 1, "");
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "Punctuality":
                    if (ExportType == "PDF")
                    {
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Punctuality&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Normal=True&SwipeCard=&Designation=0&Gender=Both&isPDFExcel=" + ExportType + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {
                        // Punctuality ends with strEmpAutoId as Int64 followed by 1, the same tail
                        // order as the discrepancy fetch but with a different width.
                        DataSet newds = rptEmp.SelectPunctuality(dtFrom, dtFrom, strEmpId, intShift, "", level, 0, 0, System.Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]),"", Convert.ToInt32(Session["parentLevelId"]), 0, "Both", Convert.ToInt64(strEmpAutoId), 1);
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "EarlyExit":
                    if (ExportType == "PDF")
                    {
                        // This URL writes isPDFExcel=PDF as a literal. Because it is built only in
                        // the PDF branch, that equals ExportType.
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=EarlyExit&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Normal=Normal&SwipeCard=&Designation=0&Gender=Both&isPDFExcel=PDF','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";

                    }
                    else
                    {

                        // Here strEmpAutoId goes through Convert.ToInt32, so a value past the
                        // Int32 range throws an OverflowException, whereas the Int64 calls would
                        // accept it.
                        DataSet newds = rptEmp.SelectEarlyOutReportNew(dtFrom, dtFrom, strEmpId, intShift, "", level, 0, 0, Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]), "", Convert.ToInt32(Session["parentLevelId"]), 0, "Both", 1, "", Convert.ToInt32(strEmpAutoId));
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "OnDutyEntry":
                case "OnDuty":
                    if (ExportType == "PDF")
                    {
                        // Both on-duty names open OnDutyEntry.
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=OnDutyEntry&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Status=Approved&SwipeCard=&Designation=0&Gender=Both&isPDFExcel=" + ExportType + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {

                        // Both on-duty names fetch only approved entries. The Excel export keeps
                        // whichever of the two names was passed in.
                        DataSet newds = rptEmp.SelectOnDutyEntryReport(strEmpId, "", dtFrom, dtFrom, level, 0, 0, Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]), "Approved", "", Convert.ToInt32(Session["parentLevelId"]), 0, "Both", Convert.ToInt32(strEmpAutoId));
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "ShiftNotAllocated":
                // Two spellings, with and without spaces, lead to the same report. Its popup opens
                // at left 10px, top 60px, not at the 150px/200px the other reports use.
                case "Shift Not Allocated":
                    if (ExportType == "PDF")
                    {
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ShiftNotAllocated&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&SwipeCard=&Designation=0&Gender=Both&isPDFExcel=" + ExportType + "','','left=10px, top=60px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {
                        // This fetch takes no shift or employee auto id. The shift list selection
                        // does not narrow the Excel data for this report, although the PDF URL
                        // still carries shft.
                        DataSet newds = rptEmp.SelectNotAllocationReport(dtFrom, dtFrom, "", level, strEmpId, 0, 0, Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]),"", Convert.ToInt32(Session["parentLevelId"]), 0, "Both", 0);
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "OverTime":
                    if (ExportType == "PDF")
                    {
                        // SanctionType=OverTime in the URL matches the "OverTime" argument given
                        // to SelectOverTime. Both formats ask for approved records only.
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=OverTime&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&SanctionType=OverTime&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Status=Approved&SwipeCard=&Designation=0&Gender=Both&isPDFExcel=" + ExportType + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {

                        DataSet newds = rptEmp.SelectOverTime(dtFrom, dtFrom, strEmpId, intShift, "", level, 0, 0, Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]), "Approved", "", Convert.ToInt32(Session["parentLevelId"]), 0, "Both", "OverTime", Convert.ToInt32(strEmpAutoId));
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "Discrepancy":
                    if (ExportType == "PDF")
                    {
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Discrepancy&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&SwipeCard=&Designation=0&Gender=Both&isPDFExcel=" + ExportType + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {

                        DataSet newds = rptEmp.SelectDiscrepancy(dtFrom, dtFrom, strEmpId, intShift, "", level, 0, 0, Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]),"", Convert.ToInt32(Session["parentLevelId"]), 0, "Both", Convert.ToInt32(strEmpAutoId), 1);
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "RawData":
                    if (ExportType == "PDF")
                    {
                        // The raw data URL carries no shift, level or grade level.
                        // RawDataDashboard=1 and ProcessType=2 are sent, and the 2 matches the
                        // process type passed to rptEmp.RawData.
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=RawData&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&EmpName=&EmpCategory=0&EmpType=0&ParentLevelId=" + Convert.ToInt32(Session["parentLevelId"]) + "&UserGroupName=" + urlUserGroup + "&Designation=0&Gender=Both&RawDataDashboard=" + 1 + "&ProcessType=2&isPDFExcel=" + ExportType + "','','left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {

                        DataSet newds = rptEmp.RawData(dtFrom, dtFrom, strEmpId, "", Convert.ToString(Session["UserGroupName"]), Convert.ToInt32(Session["parentLevelId"]), 0, 0, 0, "Both", 2, Convert.ToInt32(strEmpAutoId), "");
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "CL-BlockedDateil":
                    if (ExportType == "PDF")
                    {
                        // This viewer name contains a space and is not URL-encoded, unlike the
                        // values above. The URL also carries no ParentLevelId.
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Blocking 240Days&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Normal=True&SwipeCard=&ProcessType=2&isPDFExcel=" + ExportType + "&Designation=0&Gender=Both', '', 'left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {
                        // The fetch takes only the date, the user group, the parent level and the
                        // employee id. Shift, level and grade level from the page do not apply to
                        // the Excel data.
                        DataSet newds = rptEmp.SelectBlocking_240Days(dtFrom, System.Convert.ToString(Session["UserGroupName"]), System.Convert.ToInt32(Session["parentLevelId"]), strEmpId);
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "8DaysWorking":

                    if (ExportType == "PDF")
                    {
                        // The 8, 9 and 10 day reports and ContinuosWorking all open the same
                        // viewer report. Only the Normal value changes, and it is the same string
                        // passed as the second argument to SelectContinuosWokring in the Excel
                        // branch.
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ContinuosWorking&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Normal=8days&SwipeCard=&ProcessType=2&isPDFExcel=" + ExportType + "&Designation=0&Gender=Both', '', 'left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {
                        // SelectContinuosWokring takes the date, the day-count flag, the parent
                        // level, the user group and the employee id. It ignores shift, level and
                        // the employee auto id.
                        DataSet newds = rptEmp.SelectContinuosWokring(dtFrom, "8days", System.Convert.ToInt32(Session["parentLevelId"]), System.Convert.ToString(Session["UserGroupName"]), strEmpId);
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "9DaysWorking":
                    if (ExportType == "PDF")
                    {
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ContinuosWorking&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Normal=9days&SwipeCard=&ProcessType=2&isPDFExcel=" + ExportType + "&Designation=0&Gender=Both', '', 'left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {
                        DataSet newds = rptEmp.SelectContinuosWokring(dtFrom, "9days", System.Convert.ToInt32(Session["parentLevelId"]), System.Convert.ToString(Session["UserGroupName"]), strEmpId);
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "10DaysWorking":

                    if (ExportType == "PDF")
                    {
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ContinuosWorking&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Normal=10days&SwipeCard=&ProcessType=2&isPDFExcel=" + ExportType + "&Designation=0&Gender=Both', '', 'left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {
                        DataSet newds = rptEmp.SelectContinuosWokring(dtFrom, "10days", System.Convert.ToInt32(Session["parentLevelId"]), System.Convert.ToString(Session["UserGroupName"]), strEmpId);
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
                case "ContinuosWorking":
                    if (ExportType == "PDF")
                    {
                        // The all-days variant also appends the page field reportTypes, converted
                        // to a string and URL-encoded. It is the only continuous-working URL that
                        // carries it.
                        s += "window.open('Reports/TA_UI_Report_ReportViewer.aspx?ReportName=ContinuosWorking&dtFrom=" + urlFrom + "&dtTo=" + urlFrom + "&empid=" + urlEmpId + "&shft=" + intShift + "&EmpName=&Level=" + urlLevel + "&EmpCategory=0&EmpType=0&UserGroupName=" + urlUserGroup + "&GradeLevel=" + urlGradeLevel + "&Normal=Alldays&SwipeCard=&ProcessType=2&isPDFExcel=" + ExportType + "&Designation=0&Gender=Both&reportTypes=" + HttpUtility.UrlEncode(Convert.ToString(reportTypes)) + "', '', 'left=150px, top=200px, width=1000px, height=600px, scrollbars=yes, status=no, resizable=yes');";
                    }
                    else
                    {
                        DataSet newds = rptEmp.SelectContinuosWokring(dtFrom, "Alldays", System.Convert.ToInt32(Session["parentLevelId"]), System.Convert.ToString(Session["UserGroupName"]), strEmpId);
                        ExportToExcel(ReportName, newds, txtFrom.Text);
                    }
                    break;
            }

            // The script is closed and written straight into the response output. The browser then
            // opens the popup when it runs that script. Excel exports skip this because
            // ExportToExcel handled the output in its own case.
            if (ExportType == "PDF")
            {
                s += "</script>";
                Response.Write(s);
            }
        }
    }
}
