using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;
using static Site.Tests.Site;

namespace Site.Tests
{
    /// <summary>
    /// The dashboard (DashBoard.aspx). Each test signs in as a user of a group of its own whose level rights are a
    /// level of its own, so the figures count only the test's employees.
    /// </summary>
    public class DashboardTests
    {
        /// <summary>
        /// The '/' in a custom format is the current culture's date separator, so this matches the
        /// page only where that separator is a slash. Rows use the database's CURDATE(), so the
        /// test host and database must be on the same day.
        /// </summary>
        internal static readonly string Today = DateTime.Today.ToString("dd/MM/yyyy");
        private int level;
        private string user;
        private int group;

        /// <summary>Signs in as a new user whose group sees this test's level, with every figure but the hidden
        /// ones and the displays (tiles, grid, chart) given.</summary>
        private Site SignIn(int dash = 1, int grid = 1, int chart = 1, string hiddenFigures = "")
        {
            // Level and group must be set before Employee() below, which files the user's own
            // employee under this level.
            level = Insert("INSERT INTO TA_Level (Level_Name, Parent_Level_Id) VALUES (@p0, 0)", Unique("Plant "));
            group = Insert("INSERT INTO TA_UserGroup (groupName) VALUES (@p0)", Unique("Group "));
            Site.Sql("INSERT INTO TA_LevelRights (groupId, LevelId) VALUES (@p0, @p1)", group, level.ToString());
            // Every board figure gets a row. An id listed in hiddenFigures gets ViewPrev 0, and
            // the rest get 1. With the default empty list, all show.
            Site.Sql("INSERT INTO TA_DashboardRights (groupId, DataId, ViewPrev, Dash, Grid, Chart) SELECT @p0, DataId, FIND_IN_SET(DataId, @p1) = 0, @p2, @p3, @p4 FROM TA_DashboardBoard",
                group, hiddenFigures, dash, grid, chart);
            user = Unique("user");
            // The user is tied to an employee at the test's level, so that employee counts in the
            // figures too (one of the three without a shift).
            Site.Sql("INSERT INTO TA_User (UserName, Password, UserGroup_Id, Employee_Id) VALUES (@p0, SHA2('secret1', 256), @p1, @p2)", user, group, Employee());
            Site site = Site.SignIn(user, "secret1");
            // Signing in lands on the dashboard; the first load happens before any test rows
            // exist.
            Assert.EndsWith("/DashBoard.aspx", site.Address.AbsolutePath);
            return site;
        }

        /// <summary>
        /// Uses the level of the last SignIn unless atLevel is given. A null contractor makes the
        /// employee not contract labour.
        /// </summary>
        private int Employee(int? atLevel = null, int? contractor = null)
        {
            return Insert("INSERT INTO TA_Employee (Employee_Code_Id, Employee_FirstName, Designation_Id, Level_Id, Contractor_Id) VALUES (@p0, 'Worker', 1, @p1, @p2)",
                Unique("E"), atLevel ?? level, contractor);
        }

        /// <summary>
        /// A null in or out time becomes a null column, because CONCAT with NULL gives NULL; the
        /// absent rows rely on this. Out time takes the same date as in time, so a 22:00 to 06:00
        /// row ends before it starts.
        /// </summary>
        private static void Attendance(int employee, int daysAgo, string session, string inTime, string outTime, int late = 0, int early = 0, int shift = 2)
        {
            Site.Sql("INSERT INTO TA_Attendance (Employee_Id, Attendance_Date, Shift_Id, InTime, OutTime, LateMinutes, EarlyExitMinutes, FirstSession, SecondSession) " +
                "VALUES (@p0, CURDATE() - INTERVAL @p1 DAY, @p2, CONCAT(CURDATE() - INTERVAL @p1 DAY, ' ', @p3), CONCAT(CURDATE() - INTERVAL @p1 DAY, ' ', @p4), @p5, @p6, @p7, @p7)",
                employee, daysAgo, shift, inTime, outTime, late, early, session);
        }

        /// <summary>Days worked by a contract labourer: a run of the given length ending the given days ago.</summary>
        internal static void Run(int employee, int days, int endsDaysAgo = 0)
        {
            // One row per seq below days. For example, days 8 and endsDaysAgo 0 give today and the
            // seven days before it. Days 20 and endsDaysAgo 1 give yesterday back to 20 days ago.
            Site.Sql("INSERT INTO TA_Attendance (Employee_Id, Attendance_Date, InTime, OutTime, FirstSession, SecondSession) " +
                "SELECT @p0, CURDATE() - INTERVAL (@p2 + seq) DAY, NOW(), NOW(), 'Present', 'Present' FROM seq_0_to_1000 WHERE seq < @p1", employee, days, endsDaysAgo);
        }

        private static void Request(string table, int employee, string status)
        {
            // Any table name but the first two gives an on-duty request. The leave request spans
            // yesterday to today.
            if (table == "TA_PermissionRequest")
                Site.Sql("INSERT INTO TA_PermissionRequest (Employee_Id, Permission_Date, From_Time, To_Time, Status) VALUES (@p0, CURDATE(), '10:00', '11:00', @p1)", employee, status);
            else if (table == "TA_LeaveRequest")
                Site.Sql("INSERT INTO TA_LeaveRequest (Employee_Id, LeaveType_Id, From_Date, To_Date, Status) VALUES (@p0, 1, CURDATE() - INTERVAL 1 DAY, CURDATE(), @p1)", employee, status);
            else
                Site.Sql("INSERT INTO TA_OnDutyRequest (Employee_Id, From_Date, To_Date, Status) VALUES (@p0, CURDATE(), CURDATE(), @p1)", employee, status);
        }

        /// <summary>The text of the element with this id (a label, a link).</summary>
        internal static string Text(string html, string id)
        {
            // Takes the text up to the first '<' after the first element with this id, so text
            // holding a nested tag is cut short. The id goes into the pattern as is.
            Match m = Regex.Match(html, "id=\"" + id + "\"[^>]*>([^<]*)<");
            Assert.True(m.Success, id + " is not on the page");
            return m.Groups[1].Value;
        }

        private static void AssertFigures(string html, params string[] idsAndCounts)
        {
            // Arguments come in id, expected-text pairs; an odd count reads past the end.
            for (int i = 0; i < idsAndCounts.Length; i += 2)
                Assert.True(idsAndCounts[i + 1] == Text(html, idsAndCounts[i]), idsAndCounts[i] + ": " + Text(html, idsAndCounts[i]) + ", not " + idsAndCounts[i + 1]);
        }

        [Fact]
        public void OpeningShowsTheFiguresOfTodayForTheGroupsLevels()
        {
            // Leave requests use leave type 1. IGNORE keeps this from failing when the row is
            // already there.
            Site.Sql("INSERT IGNORE INTO TA_LeaveType (LeaveType_Id, LeaveType_Name) VALUES (1, 'Casual Leave')");
            Site site = SignInAnd(() =>
            {
                // A level under the test's level counts, so e3 is in the figures. The stranger at
                // level 1 is not.
                int child = Insert("INSERT INTO TA_Level (Level_Name, Parent_Level_Id) VALUES ('Line', @p0)", level);
                int e1 = Employee(), e2 = Employee(), e3 = Employee(child), e4 = Employee(), stranger = Employee(1);
                Site.Sql("INSERT INTO TA_ShiftAllocation (Employee_Id, Shift_Date, Shift_Id) VALUES (@p0, CURDATE(), 2), (@p1, CURDATE(), 2)", e1, e2);
                Attendance(e1, 0, "Present", "09:00", "17:55", early: 5);
                Site.Sql("INSERT INTO TA_Attendance (Employee_Id, Attendance_Date, Shift_Id, InTime, LateMinutes, FirstSession, SecondSession) VALUES (@p0, CURDATE(), 2, NOW(), 10, 'Present #', 'Present #')", e2);
                Attendance(e3, 0, "Absent", null, null);
                Attendance(stranger, 0, "Absent", null, null);
                Request("TA_LeaveRequest", e3, "Approved");
                Request("TA_LeaveRequest", e4, "Pending");
                Request("TA_LeaveRequest", stranger, "Pending");
                Request("TA_OnDutyRequest", e4, "Approved");
                Request("TA_PermissionRequest", e1, "Forwarded");
                // Of the two overtime rows only one is Approved, and of the two swipes only one
                // has Processed 0; the counts of 1 below rest on this.
                Site.Sql("INSERT INTO TA_OverTimeSanction (Employee_Id, OverTime_Date, OverTime_Minutes, Status) VALUES (@p0, CURDATE(), 60, 'Approved'), (@p1, CURDATE(), 30, 'Pending')", e2, e1);
                Site.Sql("INSERT INTO TA_Swipe (Employee_Id, Swipe_Time, Processed) VALUES (@p0, NOW(), 0), (@p1, NOW(), 1)", e1, e2);
            });
            string html = site.Html;

            // The user's own employee and e3, e4 have no shift today; the stranger's level is not the group's.
            AssertFigures(html, "lblCountPresent", "2", "lblCountAbsent", "1", "lblCountLeaveTaken", "1", "lblCountOnduty", "1",
                "lblCountPunctuality", "1", "lblAttendanceSummary", "3", "lblCountLateEntry", "1", "lblCountEarlyExit", "1",
                "lblShiftNotAllocated", "3", "lblCountOverTime", "1", "lblCountDiscrepancy", "1", "lblCountNoProcessRecord", "1",
                "lblBlocking240DaysCount", "0", "lbl8daysworkingCount", "0", "btnLeavePending", "1", "btnLeaveApproved", "1",
                "btnOndutyApproved", "1", "btnPermissionForwarded", "1", "btnPermissionPending", "0");
            Assert.Equal("Attendance Data", Text(html, "lblAttData"));
            Assert.Equal(Today, Text(html, "lbldisplayShiftDate"));
            // The grid row and the 3D chart's point, coloured by the page's draw handler, carry the same figure.
            Assert.Matches("hdfReportname\" value=\"Leave\" />\\s*<input[^>]*hdfCount\" value=\"1\"", html);
            Assert.Contains("style=\"color:#00CC71\"><a href=\"javascript:__doPostBack(&#39;devPieChartAssign&#39;,&#39;0:2&#39;)\">Approved Leave</a>: 1</li>", html);
            Assert.Contains("id=\"OrgFilter\"", html);
        }

        /// <summary>Signs in, makes the rows, then opens the dashboard again so it reads them.</summary>
        private Site SignInAnd(Action rows, int dash = 1, int grid = 1, int chart = 1, string hiddenFigures = "")
        {
            // Sign-in comes first because the rows need the level and group it makes. The reload
            // is needed because sign-in already read the page before the rows existed.
            Site site = SignIn(dash, grid, chart, hiddenFigures);
            rows();
            site.Get("DashBoard.aspx");
            return site;
        }

        [Fact]
        public void TheGroupsRightsDecideWhichFiguresAndDisplaysShow()
        {
            Site site = SignInAnd(() => { }, dash: 1, grid: 0, chart: 0, hiddenFigures: "2,7");
            string html = site.Html;
            // Text fails the test if the label is missing, so this asserts the shown figure is on
            // the page.
            Text(html, "lblCountPresent");
            // Without the right to view leave sanction the approval counts open nothing.
            Assert.Contains("id=\"btnOndutyPending\" class=\"aspNetDisabled\">0<", html);
            Assert.DoesNotContain("id=\"lblCountAbsent\"", html);
            Assert.DoesNotContain("id=\"btnLeavePending\"", html);
            Assert.DoesNotContain("id=\"dgrdException\"", html);
            Assert.DoesNotContain("id=\"Att_Grid\"", html);
            Assert.DoesNotContain("id=\"devPieChartAssign\"", html);
            Assert.Contains("id=\"Att_Dash\"", html);

            // A group that sees no approval figure: no approval board.
            html = SignInAnd(() => { }, hiddenFigures: "7,8,9").Html;
            // Asserts through Text that the figures still show.
            Text(html, "lblCountPresent");
            Assert.DoesNotContain("id=\"lblAppData\"", html);
        }

        [Fact]
        public void SearchingAnotherDateAndShiftAndTheTimerShowItsFigures()
        {
            // The short name is cut to ten characters. Level 0 is used for the shift's own level.
            int shift = Insert("INSERT INTO TA_Shift (Shift_Name, Shift_ShortName, Level_Id) VALUES ('Night', @p0, 0)", Unique("N").Substring(0, 10));
            Site site = SignIn();
            Attendance(Employee(), 3, "Present", "22:00", "06:00", shift: shift);
            Attendance(Employee(), 3, "Present", "09:00", "18:00");
            string day = DateTime.Today.AddDays(-3).ToString("dd/MM/yyyy");

            site.PostBack(new Dictionary<string, string> { { "txtFrom", day }, { "ddlShift", shift.ToString() } }, "btnGo");
            AssertFigures(site.Html, "lblCountPresent", "1", "lblAttendanceSummary", "1", "lbldisplayShiftDate", day);

            // Shift 0 takes both of the day's rows, so the count goes from 1 to 2.
            site.PostBack(new Dictionary<string, string> { { "txtFrom", day }, { "ddlShift", "0" } }, "Timer1");
            AssertFigures(site.Html, "lblCountPresent", "2");
            Assert.NotEqual("", Text(site.Html, "TimeOfPrice"));

            // Opened again with the date and shift in the address, as the sanction pages link back.
            site.Get("DashBoard.aspx?Shift=" + shift + "&From_Date=" + day);
            AssertFigures(site.Html, "lblCountPresent", "1");
            Assert.Contains("value=\"" + day + "\" maxlength=\"10\" name=\"txtFrom\"", site.Html);
            Assert.Contains("<option selected=\"selected\" value=\"" + shift + "\"", site.Html);
        }

        [Fact]
        public void AnEmptyDateIsAskedForAndTheFiguresStay()
        {
            Site site = SignInAnd(() => Attendance(Employee(), 0, "Present", "09:00", "18:00"));
            AssertFigures(site.Html, "lblCountPresent", "1");

            // A date of a single space counts as empty. The page alerts and keeps the figures it
            // had.
            site.PostBack(new Dictionary<string, string> { { "txtFrom", " " }, { "ddlShift", "0" } }, "btnGo");
            Assert.Contains("alert('Please enter the date');", site.Html);
            AssertFigures(site.Html, "lblCountPresent", "1");
        }

        [Fact]
        public void SwitchingDisplaysIsKeptForTheSession()
        {
            Site site = SignIn();
            // Each postback sends ddlShift, which the page reads on every postback.
            site.PostBack(new Dictionary<string, string> { { "ddlShift", "0" } }, "btnDashBoard");
            Assert.Contains("id=\"trDashboard\" style=\"display:none;\"", site.Html);
            site.PostBack(new Dictionary<string, string> { { "ddlShift", "0" } }, "btnGridView");
            Assert.Contains("id=\"trDashboard\">", site.Html);

            // The grid of the attendance board and the chart of the exceptions, chosen on the page, are shown
            // again when the dashboard is opened for a date.
            site.PostBack(new Dictionary<string, string> { { "ddlShift", "0" }, { "hdAttendance", "2" }, { "hdException", "3" } }, "Label1");
            Assert.Contains("$('#tablist1 a[href=\"#tab2\"]').tab('show');", site.Html);
            site.Get("DashBoard.aspx?From_Date=" + DateTime.Today.ToString("yyyy-MM-dd"));
            Assert.Contains("$('#tablist1 a[href=\"#tab2\"]').tab('show');$('#tablist3 a[href=\"#tab9\"]').tab('show');", site.Html);
        }

        [Fact]
        public void TheNewsShowsUntilItIsClosedForTheSession()
        {
            string title = Unique("Canteen closed ");
            // The description holds markup, which must come out encoded. The title is asserted
            // inside the page's own tag.
            Site.Sql("INSERT INTO TA_NewsEvent (NewsEventTitle, NewsEventDescription, FromDate, ToDate) VALUES (@p0, 'Use the <east> gate', CURDATE(), CURDATE())", title);
            Site site = SignIn();
            Assert.Contains("<b style='color:red'>" + title + "</b></div>Use the &lt;east&gt; gate<br>", site.Html);

            // Closing is kept in the session, so reopening the page below still leaves it out.
            site.PostBack(new Dictionary<string, string> { { "ddlShift", "0" } }, "btnCloseNews");
            Assert.DoesNotContain(title, site.Html);
            site.Get("DashBoard.aspx");
            Assert.DoesNotContain(title, site.Html);
        }

        [Fact]
        public void ApprovalCountsAndLinksGoWhereTheCodeSends()
        {
            int contractor = Insert("INSERT INTO TA_Contractor (Contractor_Code, Contractor_Name) VALUES (@p0, 'Labour Co')", Unique("C"));
            Site site = SignInAnd(() =>
            {
                // The approval counts open the sanction pages for groups with the right to view leave sanction; the
                // continuous working days page needs its own right.
                Site.Sql("INSERT INTO TA_PageRights (groupId, Page_Id, viewPrv) VALUES (@p0, 248, 1), (@p0, 337, 1)", group);
                int e1 = Employee();
                Request("TA_LeaveRequest", e1, "Pending");
                Request("TA_OnDutyRequest", e1, "Approved");
                Request("TA_PermissionRequest", e1, "Forwarded");
                // A run of exactly 8 days gives the 8-day link a count and leaves the 9-day one at
                // nought.
                Run(Employee(contractor: contractor), 8, 0);
            });
            string query = "From_Date=" + Today + "&To_Date=" + Today + "&strSwipeCardNo=&strEmployeeName=&strEmployeeCodeId=&Shift=";
            Func<string, string> follow = target =>
            {
                // Each earlier link moves away from the dashboard, so it is opened again before
                // the postback.
                site.Get("DashBoard.aspx");
                site.PostBack(new Dictionary<string, string> { { "ddlShift", "0" } }, target);
                // Unescaped so the expected strings can hold '/' and spaces as typed.
                return Uri.UnescapeDataString(site.Address.PathAndQuery);
            };

            Assert.Equal("/Transactions/TA_UI_Transactions_LeaveSanctionView.aspx?LevelId=0&Status=Pending&" + query, follow("btnLeavePending"));
            // The same count in the approval grid (its first row is Leave).
            Assert.Equal("/Transactions/TA_UI_Transactions_LeaveSanctionView.aspx?LevelId=0&Status=Pending&" + query, follow("gvBoardDetails$ctl02$lnkPending"));
            Assert.Equal("/Transactions/TA_UI_Transactions_OnDutySanctionView.aspx?EmpId=&EmpName=&EmpCategory=0&EmpType=0&FromDate=" + Today + "&ToDate=" + Today + "&Status=Approved&SwipeCard=&Shift=", follow("btnOndutyApproved"));
            Assert.Equal("/Transactions/TA_UI_Transactions_PermissionBulkSanction.aspx?LevelId=0&Status=Forwarded&" + query, follow("btnPermissionForwarded"));
            Assert.Equal("/Transactions/TA_UI_Transaction_ShiftAllocationAdd.aspx", follow("lnkbtnshiftNotAllocation"));
            Assert.Equal("/Reports/TA_UI_Report_ContinuousWorkingDays.aspx?dtDate=" + Today + "&reportTypes=8Days", follow("Day8"));
            Assert.Equal("/Reports/TA_UI_Report_ContinuousWorkingDays.aspx?dtDate=" + Today + "&reportTypes=AllDays", follow("DayAll"));

            // A count of nought opens nothing.
            Assert.Equal("/DashBoard.aspx", follow("btnLeaveApproved"));
            Assert.Contains("alert('No record found');", site.Html);
            Assert.Equal("/DashBoard.aspx", follow("Day9"));
            Assert.Contains("alert('No record found');", site.Html);
        }

        [Fact]
        public void ContinuousWorkingAndTheYearsTwoHundredFortiethDayFollowTheirRules()
        {
            int contractor = Insert("INSERT INTO TA_Contractor (Contractor_Code, Contractor_Name) VALUES (@p0, 'Labour Co')", Unique("C"));
            Site site = SignIn();
            // Expected: the 8 and 9 runs count once each. The 12 run counts among the 10 or more,
            // with the two long ones, giving 3. The 7 run, the run that ended yesterday and the
            // non-contract run count nowhere.
            Run(Employee(contractor: contractor), 8, 0);
            Run(Employee(contractor: contractor), 9, 0);
            Run(Employee(contractor: contractor), 12, 0);
            Run(Employee(contractor: contractor), 7, 0);
            Run(Employee(contractor: contractor), 20, 1);    // stopped yesterday
            Run(Employee(), 10, 0);                            // not contract labour
            int worker = Employee(contractor: contractor);
            // The two runs cover days 0–119 and 200–319 ago: 120 + 120 = 240 days, the one 240-day
            // case. The 239 run falls one short.
            Run(worker, 120, 0);
            Run(worker, 120, 200);                             // 240 days within the year, with a break
            Run(Employee(contractor: contractor), 239, 0);     // these two also run 10 days or more

            site.Get("DashBoard.aspx");
            AssertFigures(site.Html, "lbl8daysworkingCount", "1", "lbl9daysworkingCount", "1", "lbl10daysworkingCount", "3", "lblBlocking240DaysCount", "1");

            // The 240-day export lists the codes.
            Assert.Matches("(?s)>  CL Code</td>.*>E[0-9a-f]{12}</td>", site.PostBack(new Dictionary<string, string> { { "ddlShift", "0" }, { "ImageCLemployee.x", "1" }, { "ImageCLemployee.y", "1" } }));
        }

        [Fact]
        public void SigningOutRecordsTheTimeAndEndsTheSession()
        {
            Site site = SignIn();

            site.PostBack(new Dictionary<string, string> { { "ddlShift", "0" } }, "lbtn_logout");
            Assert.EndsWith("/Index.aspx", site.Address.AbsolutePath);
            // The row is found only once the sign-out has written a logout time.
            Assert.NotNull(Site.Sql("SELECT LastLogoutTime FROM TA_User WHERE UserName = @p0 AND LastLogoutTime IS NOT NULL", user));
            // The session is gone, so the dashboard sends back to the sign-in page.
            site.Get("DashBoard.aspx");
            Assert.EndsWith("/Index.aspx", site.Address.AbsolutePath);
        }
    }
}
