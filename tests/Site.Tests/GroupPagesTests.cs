using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;
using static Site.Tests.Site;

namespace Site.Tests
{
    /// <summary>The user group pages, dashboard rights, entrances and the SMS receiver picker.</summary>
    public class GroupPagesTests
    {
        /// <summary>
        /// Every user made by SignInAs stores this one hash, so all of them share a single
        /// password.
        /// </summary>
        private const string AdminHash = "240be518fabd2724ddb6f04eeb1da5967448d7e831c08c8fa822809f74c720a9";

        /// <summary>Signs in a new user of the group (made when missing), which gets the given rights on the page.</summary>
        private static Site SignInAs(string groupName, int pageId, int add, int view, int modify, int delete)
        {
            // INSERT IGNORE makes the group only the first time a name is used. A group such as
            // SuperAdmin is then reused across tests and runs, so its id is read back rather than
            // taken from an insert.
            Site.Sql("INSERT IGNORE INTO TA_UserGroup (groupName) VALUES (@p0)", groupName);
            object group = Site.Sql("SELECT groupId FROM TA_UserGroup WHERE groupName = @p0", groupName);
            // REPLACE rather than INSERT: where a unique key covers the group and page, a reused
            // group ends with the rights given now instead of keeping older ones.
            Site.Sql("REPLACE INTO TA_PageRights (groupId, Page_Id, addPrv, viewPrv, modifyPrv, deletePrv) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                group, pageId, add, view, modify, delete);
            // A fresh user name on every call, so two sign-ins never share a user.
            string user = Unique("u");
            Site.Sql("INSERT INTO TA_User (UserName, Password, UserGroup_Id) VALUES (@p0, @p1, @p2)", user, AdminHash, group);
            return Site.SignIn(user);
        }

        /// <summary>The postback target of the named control in the grid row showing the text.</summary>
        private static string RowTarget(string html, string rowText, string controlId)
        {
            // The lazy match with Singleline takes the first postback after the row's text cell,
            // so the control must come after that text. The quote may be raw or encoded as &#39;.
            // The group captures the id up to and including the control id, for example
            // gv$ctl03$btnDelete.
            Match m = Regex.Match(html, Regex.Escape(rowText) + "</td>.*?__doPostBack\\((?:'|&#39;)([^'&]*\\$" + controlId + ")", RegexOptions.Singleline);
            Assert.True(m.Success, controlId + " of " + rowText);
            return m.Groups[1].Value;
        }

        [Fact]
        public void GroupEditSavesTheGroupAsTyped()
        {
            int group = Insert("INSERT INTO TA_UserGroup (groupName) VALUES (@p0)", Unique("Group"));
            Site site = Site.SignIn();

            // The query flags fill the form before any postback; the asserts below check that each
            // one reached its control.
            site.Get("Masters/TA_UI_Master_groupEdit.aspx?gid=" + group + "&IndUsers=True&hasSpecialRights=True&ReportsBasedOn=False&AllowLeaveApprovalPastEntry=False");
            Assert.Matches("id=\"rbtnIndUsers_0\"[^>]*checked", site.Html);
            Assert.Matches("id=\"cbSpecialRights\"[^>]*checked", site.Html);
            Assert.Contains("for individual users</label>", site.Html);
            // No licence grants page 185: the leave-approval-past-entry choice stays hidden.
            Assert.Contains("id=\"divAllowLeavePastEntry\" style=\"display:none;\"", site.Html);

            // The apostrophe checks that the name is stored exactly as typed.
            string name = Unique("Shift's Leads");
            // cbSpecialRights is left out of the post, as an unticked box is, so it saves as 0.
            site.PostBack(new Dictionary<string, string> { { "txt_groupName", name }, { "rbtnIndUsers", "No" }, { "rblReportsBasedOn", "1" } }, "btn_save");
            Assert.Contains("alert('Saved successfully');location.replace('TA_UI_Master_groupView.aspx');", site.Html);
            Assert.Equal(name, Site.Sql("SELECT groupName FROM TA_UserGroup WHERE groupId = @p0", group));
            // CONCAT_WS gives the four flags as one string: IndividualUsers 0 from "No",
            // HasSpecialRights 0, ReportsBasedOn 1, AllowLeaveApprovalPastEntry 0.
            Assert.Equal("0 0 1 0", Site.Sql("SELECT CONCAT_WS(' ', IndividualUsers, HasSpecialRights, ReportsBasedOn, AllowLeaveApprovalPastEntry) FROM TA_UserGroup WHERE groupId = @p0", group));
        }

        [Fact]
        public void GroupEditNeedsTheModifyRightOnUserGroups()
        {
            string name = Unique("Group");
            int group = Insert("INSERT INTO TA_UserGroup (groupName) VALUES (@p0)", name);
            // View and modify on page 21 are enough to open the edit page with the group's name
            // filled in.
            Site editor = SignInAs(Unique("Editors"), 21, 0, 1, 1, 0);
            editor.Get("Masters/TA_UI_Master_groupEdit.aspx?gid=" + group);
            Assert.Contains("value=\"" + name + "\"", editor.Html);

            // View without modify sends the user back to the group list instead.
            Site viewer = SignInAs(Unique("Viewers"), 21, 0, 1, 0, 0);
            viewer.Get("Masters/TA_UI_Master_groupEdit.aspx?gid=" + group);
            Assert.EndsWith("/Masters/TA_UI_Master_groupView.aspx", viewer.Address.AbsolutePath);

            // Full rights on another page only: the user lands on the masters landing page, not on
            // the group list.
            Site outsider = SignInAs(Unique("Outsiders"), 228, 1, 1, 1, 1);
            outsider.Get("Masters/TA_UI_Master_groupEdit.aspx?gid=" + group);
            Assert.EndsWith("/Masters/MasterLandingPage.aspx", outsider.Address.AbsolutePath);
        }

        [Fact]
        public void DashboardRightsSaveTheTickedFiguresAndDisplays()
        {
            int group = Insert("INSERT INTO TA_UserGroup (groupName) VALUES (@p0)", Unique("Group"));
            Site site = Site.SignIn();
            site.Get("Masters/TA_UI_Master_DashboardRights.aspx?gId=" + group);
            // A new group has no dashboard rights, so no box starts ticked.
            Assert.DoesNotMatch("<input[^>]*checked", site.Html);

            // Present, Leave and Late Entry, shown as grid and chart.
            site.PostBack(new Dictionary<string, string> { { "chklstAttendance$0", "1" }, { "chklstApproval$0", "7" }, { "chklstException$0", "10" },
                { "chkbxGrid", "on" }, { "chkbxChart", "on" } }, "btn_save");
            Assert.Contains("alert('Dashboard rights saved successfully');location.replace('TA_UI_Master_groupView.aspx');", site.Html);
            // Only the ticked figures are saved with ViewPrev 1, and in DataId order they give
            // "1,7,10".
            Assert.Equal("1,7,10", Site.Sql("SELECT GROUP_CONCAT(DataId ORDER BY DataId) FROM TA_DashboardRights WHERE groupId = @p0 AND ViewPrev = 1", group));
            // The display choice is written on 15 rows of the group, not only the three ticked
            // ones.
            Assert.Equal(15L, Site.Sql("SELECT COUNT(*) FROM TA_DashboardRights WHERE groupId = @p0 AND Dash = 0 AND Grid = 1 AND Chart = 1", group));

            site.Get("Masters/TA_UI_Master_DashboardRights.aspx?gId=" + group);
            Assert.Matches("id=\"chklstApproval_0\"[^>]*checked", site.Html);
            Assert.Matches("id=\"chkbxChart\"[^>]*checked", site.Html);
            // Only the first approval item was posted, so the second one stays unticked after the
            // reload.
            Assert.DoesNotMatch("id=\"chklstApproval_1\"[^>]*checked", site.Html);
            Assert.DoesNotMatch("id=\"chkbxDash\"[^>]*checked", site.Html);
        }

        [Fact]
        public void DashboardRightsWithNoDisplayChosenAreNotSaved()
        {
            int group = Insert("INSERT INTO TA_UserGroup (groupName) VALUES (@p0)", Unique("Group"));
            Site site = Site.SignIn();
            site.Get("Masters/TA_UI_Master_DashboardRights.aspx?gId=" + group);
            // Figures are ticked but no display is chosen. The save is refused and not one row is
            // written.
            site.PostBack(new Dictionary<string, string> { { "chklstAttendance$0", "1" } }, "btn_save");
            Assert.Contains("alert('Select any one display option');", site.Html);
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM TA_DashboardRights WHERE groupId = @p0", group));

            // A group that may only view user groups is sent back to their list.
            Site viewer = SignInAs(Unique("Viewers"), 21, 0, 1, 0, 0);
            viewer.Get("Masters/TA_UI_Master_DashboardRights.aspx?gId=" + group);
            Assert.EndsWith("/Masters/TA_UI_Master_groupView.aspx", viewer.Address.AbsolutePath);
        }

        [Fact]
        public void EntranceListDeletesAnEntranceThatNoDeviceUses()
        {
            // Three entrances: one a device uses, one unused, and one already marked deleted.
            string used = Unique("Gate"), free = Unique("Gate"), gone = Unique("Gate");
            int usedId = Insert("INSERT INTO TA_Entrance (Entrance_Name, Entrance_Desc) VALUES (@p0, 'Loading bay')", used);
            Insert("INSERT INTO TA_Device (Entrance_Id) VALUES (@p0)", usedId);
            int freeId = Insert("INSERT INTO TA_Entrance (Entrance_Name) VALUES (@p0)", free);
            int goneId = Insert("INSERT INTO TA_Entrance (Entrance_Name, IsDeleted) VALUES (@p0, 1)", gone);
            Site site = Site.SignIn();

            string list = site.Get("Masters/TA_UI_Master_Entrance.aspx");
            Assert.Contains("<th>Entrance Name</th><th>Description</th>", list);
            Assert.Contains(used + "</td><td>Loading bay</td>", list);
            // A marked-deleted entrance stays listed with "Yes", and its id goes into
            // hdnDeletedData.
            Assert.Matches("lblIsDeleted\">Yes</span></td><td>" + gone, list);
            Assert.Matches("name=\"hdnDeletedData\" value=\"[^\"]*\\b" + goneId + "\\b", list);
            // The default sign-in gets no permanent delete; only the SuperAdmin group test below
            // shows it.
            Assert.DoesNotContain("id=\"btn_PermanentDelete\"", list);

            // An empty form is posted: the event target alone chooses the row's button.
            site.PostBack(new Dictionary<string, string>(), RowTarget(list, used, "btnDelete"));
            Assert.Contains("alert('The entrance cannot be deleted: it is in use');", site.Html);
            // The target is read from the page the refusal returned, not from the first list.
            site.PostBack(new Dictionary<string, string>(), RowTarget(site.Html, free, "btnDelete"));
            Assert.Contains("alert('Entrance deleted successfully');location.replace('TA_UI_Master_Entrance.aspx');", site.Html);
            // Only the used entrance is left. The free one is removed from the table, not only
            // marked deleted.
            Assert.Equal(1L, Site.Sql("SELECT COUNT(*) FROM TA_Entrance WHERE Entrance_Id IN (@p0, @p1)", usedId, freeId));

            site.Get("Masters/TA_UI_Master_Entrance.aspx");
            site.PostBack(new Dictionary<string, string>(), RowTarget(site.Html, used, "lnkEdit"));
            Assert.EndsWith("/Masters/TA_UI_Master_EntranceModify.aspx?Entrance_Id=" + usedId, site.Address.PathAndQuery);
            // Reloaded because the last postback left the list for the modify page.
            site.Get("Masters/TA_UI_Master_Entrance.aspx");
            site.PostBack(new Dictionary<string, string>(), "btn_add");
            Assert.EndsWith("/Masters/TA_UI_Master_EntranceAdd.aspx", site.Address.AbsolutePath);
        }

        [Fact]
        public void EntranceButtonsAndColumnsFollowTheGroupsRights()
        {
            string first = Unique("Gate"), second = Unique("Gate");
            int firstId = Insert("INSERT INTO TA_Entrance (Entrance_Name) VALUES (@p0)", first);
            int secondId = Insert("INSERT INTO TA_Entrance (Entrance_Name) VALUES (@p0)", second);

            // View alone on page 15: no selection column and no add button.
            Site viewer = SignInAs(Unique("Viewers"), 15, 0, 1, 0, 0);
            string list = viewer.Get("Masters/TA_UI_Master_Entrance.aspx");
            // The exact header row shows which columns this right gets.
            Assert.Matches("<tr>\\s*<th>Deleted</th><th>Entrance Name</th><th>Description</th><th>View</th>\\s*</tr>", list);
            Assert.DoesNotContain("_chkSelect\"", list);
            Assert.DoesNotContain("id=\"btn_add\"", list);

            // A group named SuperAdmin with the delete right deletes the ticked entrances for good; restore stays hidden.
            Site super = SignInAs("SuperAdmin", 15, 0, 1, 0, 1);
            list = super.Get("Masters/TA_UI_Master_Entrance.aspx");
            Assert.Contains("id=\"btn_PermanentDelete\"", list);
            Assert.DoesNotContain("id=\"btn_Restore\"", list);
            Assert.DoesNotContain("id=\"btn_Delete\"", list);
            Assert.DoesNotContain("lnkEdit", list);

            // An empty selection is refused before anything is looked up.
            super.PostBack(new Dictionary<string, string> { { "hdnSelectRow", "" } }, "btn_PermanentDelete");
            Assert.Contains("alert('Select a record to delete')", super.Html);
            // An entrance that a device uses keeps the whole selection from being deleted.
            int deviceAt = Insert("INSERT INTO TA_Device (Entrance_Id) VALUES (@p0)", secondId);
            super.PostBack(new Dictionary<string, string> { { "hdnSelectRow", firstId + "," + secondId } }, "btn_PermanentDelete");
            Assert.Contains("alert('The entrance cannot be deleted: it is in use');", super.Html);
            // Both entrances remain: the in-use check covers the whole selection before any
            // delete.
            Assert.Equal(2L, Site.Sql("SELECT COUNT(*) FROM TA_Entrance WHERE Entrance_Id IN (@p0, @p1)", firstId, secondId));
            Site.Sql("DELETE FROM TA_Device WHERE Device_Id = @p0", deviceAt);
            // Reloaded so the second delete posts from a fresh page.
            super.Get("Masters/TA_UI_Master_Entrance.aspx");
            super.PostBack(new Dictionary<string, string> { { "hdnSelectRow", firstId + "," + secondId } }, "btn_PermanentDelete");
            Assert.Contains("alert('Entrance deleted successfully');", super.Html);
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM TA_Entrance WHERE Entrance_Id IN (@p0, @p1)", firstId, secondId));
        }

        [Fact]
        public void SmsReceiversHandTheTickedGroupsToTheTemplatePage()
        {
            // The tick count modulo 10^9 fits an int and is unlikely to match an earlier run's
            // template. For example, ticks 638400000123456789 give 123456789.
            int template = (int)(DateTime.Now.Ticks % 1000000000);
            // Only group 2 is a receiver of the template, so only its box should start ticked.
            Site.Sql("INSERT INTO TA_SMSReceivers (TemplateId, UsergroupId, Status) VALUES (@p0, 2, 1)", template);
            Site site = Site.SignIn();

            string html = site.Get("Masters/SMSReceivers.aspx?TemplateId=" + template);
            Assert.Matches("checked=\"checked\" value=\"2\" /><label[^>]*>Contractor<", html);
            Assert.DoesNotMatch("checked=\"checked\" value=\"1\"", html);

            // The checkbox names come from the page, since the list generates them; they are found
            // by their values 1 and 2.
            string administrator = Regex.Match(html, "name=\"([^\"]+)\"[^>]*value=\"1\"").Groups[1].Value;
            string contractor = Regex.Match(html, "name=\"([^\"]+)\"[^>]*value=\"2\"").Groups[1].Value;
            site.PostBack(new Dictionary<string, string> { { administrator, "1" }, { contractor, "2" } }, "btn_Ok");
            // The reply is script alone, not a page, so the parent page takes the picked values.
            Assert.StartsWith("<script", site.Html);
            // Ids and names are joined with ';' in list order, ids into the hidden field and names
            // into the text box.
            Assert.Contains("getElementById('ctl00_BodyContentPH_hdnFilters').value='1;2';", site.Html);
            Assert.Contains("getElementById('ctl00_BodyContentPH_txtReceivers').value='Administrator;Contractor';", site.Html);
            Assert.Contains("parent.$('#divReceivers').modal('hide');", site.Html);
        }
    }
}
