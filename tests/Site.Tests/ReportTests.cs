using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;
using static Site.Tests.DashboardTests;
using static Site.Tests.Site;

namespace Site.Tests
{
    /// <summary>
    /// The reports: the viewer pop-up the dashboard opens, its Excel and PDF exports, and the continuous working days
    /// page. Each test signs in as a user of a group of its own whose level rights are a level of its own, so the
    /// figures and reports hold only the test's employees.
    /// </summary>
    public class ReportTests
    {
        /// <summary>
        /// Set by SignIn. Employee and the tests read these fields, so every test calls SignIn
        /// first.
        /// </summary>
        private int level;
        private int me;
        private string myCode;

        /// <summary>Signs in as a new user (of a self-service group when individual) whose group sees every figure of
        /// this test's level and may open the continuous working days page.</summary>
        private Site SignIn(bool individual = false)
        {
            level = Insert("INSERT INTO TA_Level (Level_Name, Parent_Level_Id) VALUES (@p0, 0)", Unique("Plant "));
            int group = Insert("INSERT INTO TA_UserGroup (groupName, IndividualUsers) VALUES (@p0, @p1)", Unique("Group "), individual ? 1 : 0);
            // The level rights hold only this test's level, so figures and reports leave out every
            // other employee.
            Site.Sql("INSERT INTO TA_LevelRights (groupId, LevelId) VALUES (@p0, @p1)", group, level.ToString());
            // Every figure of the board, with all three displays, so any tile or button can be
            // used.
            Site.Sql("INSERT INTO TA_DashboardRights (groupId, DataId, ViewPrev, Dash, Grid, Chart) SELECT @p0, DataId, 1, 1, 1, 1 FROM TA_DashboardBoard", group);
            Site.Sql("INSERT INTO TA_PageRights (groupId, Page_Id, viewPrv) VALUES (@p0, 337, 1)", group);
            me = Employee();
            myCode = Code(me);
            string user = Unique("user");
            Site.Sql("INSERT INTO TA_User (UserName, Password, UserGroup_Id, Employee_Id) VALUES (@p0, SHA2('secret1', 256), @p1, @p2)", user, group, me);
            return Site.SignIn(user, "secret1");
        }

        /// <summary>
        /// An employee falls at the test's level unless atLevel is given; a null contractor leaves
        /// it without one.
        /// </summary>
        private int Employee(int? atLevel = null, int? contractor = null, string name = "Worker")
        {
            return Insert("INSERT INTO TA_Employee (Employee_Code_Id, Employee_FirstName, Designation_Id, Level_Id, Contractor_Id) VALUES (@p0, @p1, 1, @p2, @p3)",
                Unique("E"), name, atLevel ?? level, contractor);
        }

        private static string Code(int employee)
        {
            return Convert.ToString(Site.Sql("SELECT Employee_Code_Id FROM TA_Employee WHERE Employee_Id = @p0", employee));
        }

        private static void Attendance(int employee, string session, string inTime, string outTime, int late = 0, int early = 0)
        {
            // WorkedMinutes is 480 less the late and early minutes: late 10 gives 470, early 60
            // gives 420. CONCAT returns NULL when a time is NULL, so an absent row has no in or
            // out time. The one session value fills both halves.
            Site.Sql("INSERT INTO TA_Attendance (Employee_Id, Attendance_Date, Shift_Id, InTime, OutTime, WorkedMinutes, LateMinutes, EarlyExitMinutes, FirstSession, SecondSession) " +
                "VALUES (@p0, CURDATE(), 2, CONCAT(CURDATE(), ' ', @p1), CONCAT(CURDATE(), ' ', @p2), 480 - @p3 - @p4, @p3, @p4, @p5, @p5)",
                employee, inTime, outTime, late, early, session);
        }

        /// <summary>One employee of each of the dashboard's figures (of today), and one of another level.</summary>
        private void Rows()
        {
            Site.Sql("INSERT IGNORE INTO TA_LeaveType (LeaveType_Id, LeaveType_Name) VALUES (1, 'Casual Leave')");
            // "stranger" is put at level 1, outside the group's level, so it must appear in no
            // figure. The name with <&> checks the HTML escaping of the exports.
            int late = Employee(), early = Employee(name: "Smith <&> Sons"), absent = Employee(), stranger = Employee(1);
            // The absent employee gets no shift allocation.
            Site.Sql("INSERT INTO TA_ShiftAllocation (Employee_Id, Shift_Date, Shift_Id) VALUES (@p0, CURDATE(), 2), (@p1, CURDATE(), 2), (@p2, CURDATE(), 2)", late, early, me);
            Attendance(late, "Present", "09:10", "18:00", late: 10);
            Attendance(early, "Present", "09:00", "17:30", early: 30);
            Attendance(absent, "Absent", null, null);
            Attendance(stranger, "Present", "09:00", "18:00");
            // The user's own row has an in time of now and no out time.
            Site.Sql("INSERT INTO TA_Attendance (Employee_Id, Attendance_Date, Shift_Id, InTime, FirstSession, SecondSession) VALUES (@p0, CURDATE(), 2, NOW(), 'Present', 'Present')", me);
            Site.Sql("INSERT INTO TA_LeaveRequest (Employee_Id, LeaveType_Id, From_Date, To_Date, Status) VALUES (@p0, 1, CURDATE(), CURDATE(), 'Approved'), (@p1, 1, CURDATE(), CURDATE(), 'Approved')", absent, stranger);
            Site.Sql("INSERT INTO TA_OnDutyRequest (Employee_Id, From_Date, To_Date, Status) VALUES (@p0, CURDATE(), CURDATE(), 'Approved'), (@p1, CURDATE(), CURDATE(), 'Approved')", absent, me);
            Site.Sql("INSERT INTO TA_OverTimeSanction (Employee_Id, OverTime_Date, OverTime_Minutes, Status) VALUES (@p0, CURDATE(), 60, 'Approved')", late);
            // Unprocessed swipes, one at this level and one outside it.
            Site.Sql("INSERT INTO TA_Swipe (Employee_Id, Swipe_Time, Processed) VALUES (@p0, NOW(), 0), (@p1, NOW(), 0)", early, stranger);
        }

        /// <summary>Clicks the dashboard's link (an image button when imageButton is given) for today and all shifts.</summary>
        private static string Click(Site site, string target, string imageButton = null)
        {
            site.Get("DashBoard.aspx");
            // Shift 0 asks for all shifts.
            Dictionary<string, string> form = new Dictionary<string, string> { { "ddlShift", "0" } };
            if (imageButton != null)
            {
                // An image button fires only when its click coordinates are posted.
                form[imageButton + ".x"] = "1";
                form[imageButton + ".y"] = "1";
            }
            // With no target, the event target is empty and the coordinates choose the button.
            return site.PostBack(form, target ?? "");
        }

        /// <summary>Clicks and opens the viewer pop-up the page's script asks for.</summary>
        private static string Open(Site site, string target, string imageButton = null)
        {
            Click(site, target, imageButton);
            Match m = Regex.Match(site.Html, "window.open\\('(Reports/TA_UI_Report_ReportViewer.aspx\\?[^']*)'");
            Assert.True(m.Success, (target ?? imageButton) + " opened no report");
            return site.Get(m.Groups[1].Value);
        }

        /// <summary>The rows the viewer shows of the report's table (its header row left out).</summary>
        private static int ViewerRows(string html)
        {
            Match table = Regex.Match(html, "<table border=\"1\" class=\"Table\">.*?</table>");
            // Each <tr> counts as a row, less the header. A page with no such table gives 0.
            return table.Success ? Regex.Matches(table.Value, "<tr>").Count - 1 : 0;
        }

        [Fact]
        public void AFiguresTileOrGridRowOpensTheViewerWithTheFiguresRows()
        {
            Site site = SignIn();
            Rows();
            // With a level under the group's level, the dashboard sends the viewer both levels.
            Insert("INSERT INTO TA_Level (Level_Name, Parent_Level_Id) VALUES ('Line', @p0)", level);
            int contractor = Insert("INSERT INTO TA_Contractor (Contractor_Code, Contractor_Name) VALUES (@p0, 'Labour Co')", Unique("C"));
            Run(Employee(contractor: contractor), 8);
            Run(Employee(contractor: contractor), 12);
            site.Get("DashBoard.aspx");
            // The figures are kept from this one load and compared with every viewer opened below.
            string html = site.Html;
            string[][] tiles = {
                new[] { "A14", "lbl8daysworkingCount", "ReportName=ContinuosWorking" },
                new[] { "A1", "lblCountPresent", "ReportName=MonthlyAttendance" },
                new[] { "A6", "lblAttendanceSummary", "ReportName=MonthlyAttendance" },
                new[] { "A3", "lblCountLeaveTaken", "ReportName=Leave" },
                new[] { "A7", "lblCountLateEntry", "ReportName=LateEntry" },
                new[] { "A12", "lblCountNoProcessRecord", "ReportName=RawData" } };
            foreach (string[] tile in tiles)
            {
                string report = Open(site, tile[0]);
                Assert.Contains(tile[2], site.Address.Query);
                // The tile's figure must equal the number of rows its viewer lists.
                Assert.True(Text(html, tile[1]) == ViewerRows(report).ToString(), tile[1] + " " + Text(html, tile[1]) + ", viewer " + ViewerRows(report));
                Assert.DoesNotContain("Head Office", report);
            }
            Assert.Equal("6", Text(html, "lblAttendanceSummary"));

            // The grid's row of employees without a shift opens the same report as its tile.
            string row = Regex.Match(html, "name=\"(dgdLeaveDetails\\$ctl\\d+)\\$hdfLeaveReportname\" [^>]*value=\"LessHoursWorked\"").Groups[1].Value;
            string shiftless = Open(site, row + "$lnkCount");
            Assert.Contains("ReportName=ShiftNotAllocated", site.Address.Query);
            Assert.Equal(Text(html, "lblShiftNotAllocated"), ViewerRows(shiftless).ToString());
            // The user has a shift allocated, so he is not in the list of employees without one.
            Assert.DoesNotContain("<td>" + myCode + "</td>", shiftless);
        }

        [Fact]
        public void TheViewersOtherReportsListTheirRows()
        {
            Site site = SignIn();
            int worker = Employee();
            Attendance(worker, "Present", "09:00", "17:00", early: 60);
            // An in swipe and an out swipe give the InOutReport its two rows.
            Site.Sql("INSERT INTO TA_Swipe (Employee_Id, Swipe_Time, In_Out) VALUES (@p0, CONCAT(CURDATE(), ' 09:00'), 'I'), (@p0, CONCAT(CURDATE(), ' 17:00'), 'O')", worker);
            string day = DateTime.Today.ToString("yyyy-MM-dd");
            Dictionary<string, int> reports = new Dictionary<string, int> {
                { "LessHoursWorked&LessHoursWorked_SummaryOrDetail=D", 1 }, { "CountfactorWorkingdays", 1 },
                { "EmployeeHistory", 1 }, { "InOutReport", 2 }, { "LeavePolicyNotAllocated", 2 }, { "WeeklyWorkHours&ReportType=SummaryReport", 1 },
                { "TimeSheet&Status=Present", 1 } };
            foreach (KeyValuePair<string, int> report in reports)
            {
                // Level keeps each report to this test's level.
                site.Get("Reports/TA_UI_Report_ReportViewer.aspx?ReportName=" + report.Key + "&dtFrom=" + day + "&dtTo=" + day + "&empid=&shft=0&EmpName=&Level=" + level + "&EmpCategory=0&EmpType=0&ParentLevelId=0&Designation=0&Gender=Both");
                Assert.True(report.Value == ViewerRows(site.Html), report.Key + ": " + ViewerRows(site.Html));
            }
            Assert.Contains("<td>" + Code(worker) + "</td>", site.Get("Reports/TA_UI_Report_ReportViewer.aspx?ReportName=LessHoursWorked&LessHoursWorked_SummaryOrDetail=S&dtFrom=" + day + "&dtTo=" + day + "&Gender=Both"));
            Assert.Contains("<td>120</td>", site.Html);
        }

        [Fact]
        public void AZeroFigureOpensNothingAndAReportWithNoRowsClosesTheViewer()
        {
            Site site = SignIn();
            // The group has no rows for A2, so its figure is zero: an alert comes back and no
            // viewer opens.
            Click(site, "A2");
            Assert.Contains("alert('There is no record');", site.Html);
            Assert.DoesNotContain("window.open", site.Html);

            string from = DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
            // A day 30 days back has no rows for this new level, so the viewer alerts and closes
            // itself.
            site.Get("Reports/TA_UI_Report_ReportViewer.aspx?ReportName=Absentees&dtFrom=" + from + "&dtTo=" + from + "&empid=&shft=0&EmpName=&Level=" + level + "&EmpCategory=0&EmpType=0&ParentLevelId=0&Normal=True&absentType=3&isPDFExcel=PDF");
            Assert.Contains("alert('There is no record');window.close();", site.Html);
            Assert.Equal(0, ViewerRows(site.Html));
        }

        /// <summary>Each Excel button exports the rows of its figure; a self-service user's, only his own.</summary>
        [Fact]
        public void EachExcelButtonExportsTheRowsOfItsFigure()
        {
            Site site = SignIn();
            Rows();
            string html = site.Get("DashBoard.aspx");
            // Three present: the late and early employees and the user; the stranger is outside
            // the level.
            Assert.Equal("3", Text(html, "lblCountPresent"));
            string[][] buttons = {
                new[] { "imgPresentExcel", "lblCountPresent" }, new[] { "ImgAbsentExcel", "lblCountAbsent" },
                new[] { "ImgLeaveExcel", "lblCountLeaveTaken" }, new[] { "ImgOndutyExcel", "lblCountOnduty" },
                new[] { "ImgPunctualityExcel", "lblCountPunctuality" }, new[] { "ImgPermissionExcel", "lblAttendanceSummary" },
                new[] { "ImgLateExcel", "lblCountLateEntry" }, new[] { "ImgEarlyExitExcel", "lblCountEarlyExit" },
                new[] { "ImgLessHoursWorkedExcel", "lblShiftNotAllocated" }, new[] { "ImgOverTimeExcel", "lblCountOverTime" },
                new[] { "ImgDiscrepancyExcel", "lblCountDiscrepancy" } };
            foreach (string[] button in buttons)
            {
                string figure = Text(html, button[1]);
                // A zero figure is skipped, because clicking it gives an alert instead of a sheet.
                if (figure == "0")
                    continue;
                string sheet = Click(site, null, button[0]);
                Assert.EndsWith("/Reports/Excel_Export.aspx", site.Address.AbsolutePath);
                // Each data row of the sheet is a <tr height='40'>.
                Assert.True(figure == Regex.Matches(sheet, "<tr height='40'").Count.ToString(), button[0] + ": figure " + figure + ", rows " + Regex.Matches(sheet, "<tr height='40'").Count);
            }
            // Dates are day first.
            Assert.Contains(">" + Today + " 00:00:00</td>", Click(site, null, "ImgLeaveExcel"));
            Click(site, null, "ImgEarlyExitExcel");
            Assert.Contains("Early Exit Report From - " + Today + " To " + Today, site.Html);
            // The name comes out HTML-escaped in the sheet.
            Assert.Contains("<td class='xl70'>Smith &lt;&amp;&gt; Sons</td>", site.Html);
            // The data went with the export: the page alone exports nothing.
            Assert.DoesNotContain("<tr height='40'", site.Get("Reports/Excel_Export.aspx?ReportName=EarlyExit"));

            // A second sign-in makes a new level and group; as a self-service user he exports only
            // his own row.
            site = SignIn(individual: true);
            Rows();
            string own = Click(site, null, "imgPresentExcel");
            Assert.Single(Regex.Matches(own, "<tr height='40'"));
            Assert.Contains(">" + myCode + "</td>", own);
        }

        [Fact]
        public void APdfButtonOpensTheViewerThatSendsThePdf()
        {
            Site site = SignIn();
            Rows();
            Click(site, null, "ImgOndutyPDF");
            Match m = Regex.Match(site.Html, "window.open\\('(Reports/TA_UI_Report_ReportViewer.aspx\\?[^']*isPDFExcel=PDF)'");
            Assert.True(m.Success);
            site.Get(m.Groups[1].Value);
            // The viewer replies with the PDF itself, not a page.
            Assert.StartsWith("%PDF-1.4", site.Html);
            Assert.Contains("(" + myCode + " | Worker | ", site.Html);
            // Two rows are listed: the employees on duty in Rows, the absent one and the user.
            Assert.Equal(2, Regex.Matches(site.Html, "\\(E[0-9a-f]{12} \\| ").Count);
        }

        [Fact]
        public void TheContinuousWorkingListShowsAndExportsTheRunsOfTheDate()
        {
            Site site = SignIn();
            int contractor = Insert("INSERT INTO TA_Contractor (Contractor_Code, Contractor_Name) VALUES (@p0, 'Labour Co')", Unique("C"));
            int eight = Employee(contractor: contractor), nine = Employee(contractor: contractor, name: "Nina");
            Run(eight, 8);
            Run(nine, 9);

            // Opened from the dashboard's list of eight days, it shows that list at once.
            Click(site, "Day8");
            // Unescaped so the date in the query compares as typed.
            Assert.Equal("/Reports/TA_UI_Report_ContinuousWorkingDays.aspx?dtDate=" + Today + "&reportTypes=8Days", Uri.UnescapeDataString(site.Address.PathAndQuery));
            Assert.Equal(1, ViewerRows(site.Html));
            Assert.Contains("<td>" + Code(eight) + "</td>", site.Html);

            site.PostBack(new Dictionary<string, string> { { "txtDate", Today }, { "Days", "rb9Days" } }, "btn_View");
            Assert.Equal("9 Days", Text(site.Html, "lblSelectedType"));
            Assert.Equal(1, ViewerRows(site.Html));
            Assert.Contains("<td>" + Code(nine) + "</td>", site.Html);

            // The export replies with the sheet itself, not an HTML page.
            string sheet = site.PostBack(new Dictionary<string, string> { { "txtDate", Today }, { "Days", "rbAllDays" } }, "btn_Export");
            Assert.DoesNotContain("<html", sheet);
            Assert.Contains("ContinuousWorkingDays", sheet);
            Assert.Contains("Continuous All Days Working Days Report  -  Date: " + Today, sheet);
            Assert.Contains(Code(eight), sheet);
            Assert.Contains(Code(nine), sheet);
            Assert.Contains(DateTime.Today.AddDays(-7).ToString("dd/MM/yyyy") + " 00:00:00", sheet);

            // A name keeps the list to the employees whose name holds it.
            site.Get("Reports/TA_UI_Report_ContinuousWorkingDays.aspx");
            site.PostBack(new Dictionary<string, string> { { "txtDate", Today }, { "Days", "rbAllDays" }, { "txtEmployeeName", "Nina" } }, "btn_View");
            Assert.Equal(1, ViewerRows(site.Html));
            Assert.Contains("<td>" + Code(nine) + "</td>", site.Html);

            // A date after today is refused.
            site.Get("Reports/TA_UI_Report_ContinuousWorkingDays.aspx");
            site.PostBack(new Dictionary<string, string> { { "txtDate", DateTime.Today.AddDays(1).ToString("dd/MM/yyyy") }, { "Days", "rb8Days" } }, "btn_View");
            Assert.Contains("alert('The date cannot be later than today');", site.Html);
            // The refused date shows no result, so the selected type label is absent.
            Assert.DoesNotContain("lblSelectedType", site.Html);
        }

        [Fact]
        public void ASelfServiceUsersContinuousWorkingListHoldsOnlyHim()
        {
            Site site = SignIn(individual: true);
            int contractor = Insert("INSERT INTO TA_Contractor (Contractor_Code, Contractor_Name) VALUES (@p0, 'Labour Co')", Unique("C"));
            // The user joins the same contractor as the other run employee, so only the
            // self-service rule keeps the other out.
            Site.Sql("UPDATE TA_Employee SET Contractor_Id = @p0 WHERE Employee_Id = @p1", contractor, me);
            Run(me, 8);
            Run(Employee(contractor: contractor), 8);

            site.Get("Reports/TA_UI_Report_ContinuousWorkingDays.aspx?dtDate=" + Today + "&reportTypes=8Days");
            Assert.Equal(1, ViewerRows(site.Html));
            Assert.Contains("<td>" + myCode + "</td>", site.Html);
            // A self-service user gets no employee id field to search with.
            Assert.DoesNotContain("txtEmployeeId", site.Html);
        }
    }
}
