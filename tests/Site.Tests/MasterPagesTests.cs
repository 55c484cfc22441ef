using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using static Site.Tests.Site;

namespace Site.Tests
{
    /// <summary>The masters pages: state, grade, employee type, conveyance allowance, folder configuration.</summary>
    public class MasterPagesTests
    {
        [Fact]
        public void StateModifyChangesNameAndCountryRefusingADuplicateAndGoesBack()
        {
            // Country id 1 is taken to exist already.
            int india = 1;
            int other = Insert("INSERT INTO TA_Country (Title) VALUES (@p0)", Unique("Country"));
            string taken = Unique("Taken");
            // A state of the same country holds the name the edit will try to take.
            Insert("INSERT INTO TA_State (Title, Country_Id) VALUES (@p0, @p1)", taken, india);
            int state = Insert("INSERT INTO TA_State (Title, Country_Id) VALUES (@p0, @p1)", Unique("State"), india);
            Site site = Site.SignIn();

            site.Get("Masters/TA_UI_Master_StateModify.aspx?ID=" + state);
            Assert.Contains("<option selected=\"selected\" value=\"" + india + "\"", site.Html);

            // The name of another state of the same country is refused and nothing changes.
            site.PostBack(new Dictionary<string, string> { { "ddl_Country", india.ToString() }, { "txt_StateName", " " + taken + " " } }, "btn_save");
            Assert.Contains("alert('This state is already declared in the country.');", site.Html);
            // The refused edit left the state's own name in place.
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM TA_State WHERE ID = @p0 AND Title = @p1", state, taken));

            string name = Unique("Tamil Nadu's");
            // A new name and a move to the other country in one save; the apostrophe checks the
            // name is stored as typed.
            site.PostBack(new Dictionary<string, string> { { "ddl_Country", other.ToString() }, { "txt_StateName", name } }, "btn_save");
            Assert.Contains("alert('State modified successfully.');location.replace('TA_UI_Master_StateList.aspx');", site.Html);
            Assert.Equal(name, Site.Sql("SELECT Title FROM TA_State WHERE ID = @p0", state));
            Assert.Equal(other, Convert.ToInt32(Site.Sql("SELECT Country_Id FROM TA_State WHERE ID = @p0", state)));
            // ModifiedBy records the signed-in user, here id 1.
            Assert.Equal(1, Convert.ToInt32(Site.Sql("SELECT ModifiedBy FROM TA_State WHERE ID = @p0", state)));

            // Cancel posts no name and still goes back to the list, so it runs no validation.
            site.PostBack(new Dictionary<string, string> { { "ddl_Country", other.ToString() } }, "btn_Cancel");
            Assert.EndsWith("/Masters/TA_UI_Master_StateList.aspx", site.Address.AbsolutePath);
        }

        [Fact]
        public void GradeModifyKeepsTheGradesOwnNameAndRefusesAnothers()
        {
            string name = Unique("O'Neil Grade");
            string taken = Unique("Taken Grade");
            int grade = Insert("INSERT INTO TA_Grade (Grade_Name, Grade_Level) VALUES (@p0, 2)", name);
            Insert("INSERT INTO TA_Grade (Grade_Name, Grade_Level) VALUES (@p0, 1)", taken);
            Site site = Site.SignIn();

            site.Get("Masters/TA_UI_Master_GradeModify.aspx?Id=" + grade);
            // In the text box value the apostrophe comes out encoded as &#39;.
            Assert.Contains("value=\"" + name.Replace("'", "&#39;") + "\"", site.Html);
            Assert.Contains("<option selected=\"selected\" value=\"2\">", site.Html);

            // On this page the save button is btn_add.
            site.PostBack(new Dictionary<string, string> { { "txt_GradeName", taken }, { "ddl_Grade", "2" } }, "btn_add");
            Assert.Contains("alert('This grade name is already declared.');", site.Html);

            // Its own name is no duplicate: only the level changes.
            site.PostBack(new Dictionary<string, string> { { "txt_GradeName", name }, { "ddl_Grade", "4" } }, "btn_add");
            Assert.Contains("alert('Grade modified successfully.');location.replace('TA_UI_Master_GradeList.aspx');", site.Html);
            Assert.Equal(name, Site.Sql("SELECT Grade_Name FROM TA_Grade WHERE Grade_Id = @p0", grade));
            // The level changed from 2 to 4, while the name stayed the grade's own.
            Assert.Equal(4, Convert.ToInt32(Site.Sql("SELECT Grade_Level FROM TA_Grade WHERE Grade_Id = @p0", grade)));
        }

        [Fact]
        public void EmployeeTypeAddSavesTheTypeOnceInItsCategory()
        {
            int category = Insert("INSERT INTO TA_EmployeeCategory (Category_Name) VALUES (@p0)", Unique("Category"));
            string type = Unique("Driver's mate");
            // The trailing space checks that the type name is trimmed: the query below looks it up
            // without it.
            Dictionary<string, string> form = new Dictionary<string, string>
            {
                { "txtType", type + " " }, { "txt_MaxAllowedWorkingDays", "24" }, { "Flexible", "rbtnFlexibleYes" }, { "chkboxMyprofile", "on" }
            };
            Site site = Site.SignIn();

            site.Get("Masters/TA_UI_Master_EmployeeTypeAdd.aspx?CatID=" + category);
            site.PostBack(form, "btn_save");
            Assert.Contains("alert('Employee type saved successfully.');location.replace('TA_UI_Master_EmployeeTypelist.aspx');", site.Html);
            // The four fields in order: IsFlexible 1, IsDisplayMyProfile 1, MaxAllowedWorkingDays
            // 24, CreatedBy 1.
            Assert.Equal("1 1 24 1", Site.Sql("SELECT CONCAT_WS(' ', IsFlexible, IsDisplayMyProfile, MaxAllowedWorkingDays, CreatedBy) FROM TA_EmployeeType WHERE Type_Name = @p0 AND Category_Id = @p1", type, category));

            // The page is reloaded and the same form posted again, so the second save meets the
            // first one's row.
            site.Get("Masters/TA_UI_Master_EmployeeTypeAdd.aspx?CatID=" + category);
            site.PostBack(form, "btn_save");
            Assert.Contains("alert('This employee type already exists.');", site.Html);
            Assert.Equal(1L, Site.Sql("SELECT COUNT(*) FROM TA_EmployeeType WHERE Type_Name = @p0", type));
        }

        [Fact]
        public void ConveyanceAllowanceViewShowsThePolicy()
        {
            string company = Unique("Company");
            // Parent_Level_Id 0 makes the level a top level, and the view shows it as the company.
            int level = Insert("INSERT INTO TA_Level (Level_Name, Parent_Level_Id) VALUES (@p0, 0)", company);
            int permanent = Insert("INSERT INTO TA_EmployeeCategory (Category_Name) VALUES (@p0)", Unique("Permanent"));
            int trainee = Insert("INSERT INTO TA_EmployeeCategory (Category_Name) VALUES (@p0)", Unique("Trainee"));
            // Category_Ids is a comma list of two ids, shown as "Permanent, Trainee". An empty
            // Type_Ids shows as "All" and Gender 0 as "Both". Amounts get two decimals: 2500 as
            // 2500.00 and 7.5 as 7.50.
            int policy = Insert("INSERT INTO TA_ConveyancePolicy (ConPolicyName, Company_Id, Category_Ids, Type_Ids, Gender, LimitAmount, Con_type, conAmount, conPercentage) "
                + "VALUES ('Field travel', @p0, @p1, '', 0, 2500, 'Percentage', 900, 7.5)", level, permanent + "," + trainee);

            string html = Site.SignIn().Get("Masters/TA_UI_Master_ConveyanceAllowanceView.aspx?C_Id=" + policy);
            Assert.Contains("<span id=\"lblSelectedCompany\">" + company + "</span>", html);
            Assert.Contains("<span id=\"lblPolicyName\">Field travel</span>", html);
            Assert.Contains("<span id=\"lblEmployeeCategory\">Permanent", html);
            Assert.Contains(", Trainee", html);
            Assert.Contains("<span id=\"lblEmployeeType\">All</span>", html);
            Assert.Contains("<span id=\"lbl_Gender\">Both</span>", html);
            Assert.Contains("value=\"2500.00\"", html);
            Assert.Contains("value=\"7.50\"", html);
        }

        [Fact]
        public void FolderConfigurationSavesOnlyFoldersThatExist()
        {
            // A folder of its own under the temp path, so the exists check has a real folder to
            // find.
            string folder = Path.Combine(Path.GetTempPath(), Unique("import"));
            Directory.CreateDirectory(folder);
            Site site = Site.SignIn();
            site.Get("Masters/FolderConfiguration.aspx");
            // The count before the refused save, to prove that save adds no row.
            long rows = Convert.ToInt64(Site.Sql("SELECT COUNT(*) FROM TA_FolderPath"));

            // btn_Save is posted as a field, like a plain submit button, not as a postback target.
            // Empty fields are allowed, but one missing folder refuses the whole save.
            site.PostBack(new Dictionary<string, string>
            {
                { "txtempMaster", folder }, { "txtApprovedAttendance", folder + "-missing" }, { "txtApprovedAbsence", "" }, { "txtAttendancedata", "" }, { "btn_Save", "Save" }
            });
            Assert.Contains("alert('The specified folder in approved attendance field is not available", site.Html);
            Assert.DoesNotContain("saved successfully", site.Html);
            Assert.Equal(rows, Convert.ToInt64(Site.Sql("SELECT COUNT(*) FROM TA_FolderPath")));

            site.PostBack(new Dictionary<string, string>
            {
                { "txtempMaster", folder }, { "txtApprovedAttendance", "" }, { "txtApprovedAbsence", "" }, { "txtAttendancedata", folder }, { "btn_Save", "Save" }
            });
            Assert.Contains("alert('Folder details are saved successfully.');", site.Html);
            // The empty on-duty path sits between the two separators: folder + "|" + "" + "|" +
            // folder.
            Assert.Equal(folder + "||" + folder, Site.Sql("SELECT CONCAT(EmployeeFolderPath, '|', OndutyFolderPath, '|', AttendanceData) FROM TA_FolderPath ORDER BY FolderPath_Id DESC LIMIT 1"));

            Assert.Contains("value=\"" + folder + "\" maxlength=\"500\" name=\"txtAttendancedata\"", site.Get("Masters/FolderConfiguration.aspx"));
            // Directory.Delete without recursion needs an empty folder, and nothing was written
            // into it.
            Directory.Delete(folder);
        }

        [Fact]
        public void PagesKeepToTheRightsOfTheUsersGroup()
        {
            string user = Unique("viewer");
            int group = Insert("INSERT INTO TA_UserGroup (groupName) VALUES (@p0)", user);
            // View alone on the grade, state, employee type and folder pages; modify alone on the conveyance view.
            Site.Sql("INSERT INTO TA_PageRights (groupId, Page_Id, viewPrv, modifyPrv) VALUES (@p0, 228, 1, 0), (@p0, 226, 1, 0), (@p0, 95, 1, 0), (@p0, 243, 1, 0), (@p0, 26, 0, 1)", group);
            // SHA2 with 256 bits is how the password is stored, so "secret1" is the password this
            // user signs in with.
            Site.Sql("INSERT INTO TA_User (UserName, Password, UserGroup_Id, Employee_Id) VALUES (@p0, SHA2('secret1', 256), @p1, 1)", user, group);
            Site site = Site.SignIn(user, "secret1");

            // View without modify or add: each of these pages sends the user to the landing page.
            foreach (string page in new[] { "TA_UI_Master_GradeModify.aspx?Id=1", "TA_UI_Master_StateModify.aspx?ID=1", "TA_UI_Master_EmployeeTypeAdd.aspx" })
            {
                site.Get("Masters/" + page);
                Assert.EndsWith("/Masters/MasterLandingPage.aspx", site.Address.AbsolutePath);
            }
            // Modify without view is not enough to open the conveyance view; the user is sent to
            // the loan add page instead.
            site.Get("Masters/TA_UI_Master_ConveyanceAllowanceView.aspx?C_Id=1");
            Assert.EndsWith("/Masters/TA_UI_Master_LoanAddDetails.aspx", site.Address.AbsolutePath);

            // The folder paths are shown, but saving them needs the add right.
            site.Get("Masters/FolderConfiguration.aspx");
            Assert.Contains("id=\"txtempMaster\"", site.Html);
            Assert.DoesNotContain("btn_Save", site.Html);

            // Without a session the state page, too, sends the user to sign in.
            Site signedOut = new Site();
            signedOut.Get("Masters/TA_UI_Master_StateModify.aspx?ID=1");
            Assert.EndsWith("/Index.aspx", signedOut.Address.AbsolutePath);
        }
    }
}
