using System;
using Xunit;
using static Site.Tests.Site;

namespace Site.Tests
{
    /// <summary>The request endpoints of Masters/ that client scripts call.</summary>
    public class EndpointTests
    {
        [Fact]
        public void GetLevelListsTheLevelsUnderALevel()
        {
            // The parent sits under level 1. Only levels directly under it are expected in the
            // answer.
            int parent = Insert("INSERT INTO TA_Level (Level_Name, Parent_Level_Id) VALUES ('Plant North', 1)");
            Insert("INSERT INTO TA_Level (Level_Name, Parent_Level_Id) VALUES ('Assembly Line', @p0)", parent);
            Site site = Site.SignIn();

            string xml = site.Get("Masters/getLevel.aspx?level=" + parent);
            Assert.Contains("<Level_Name>Assembly Line</Level_Name>", xml);
            Assert.DoesNotContain("Plant North", xml);

            // A level with nothing under it gives the page itself, not XML.
            Assert.DoesNotContain("<NewDataSet>", site.Get("Masters/getLevel.aspx?level=99999"));
        }

        [Fact]
        public void AuthorityRemoteListsTheReportingPersonsOfAJobTitle()
        {
            int chief = Insert("INSERT INTO TA_Designation (TitleName) VALUES (@p0)", "Chief " + Guid.NewGuid());
            // The clerk reports to the chief, so asking for the clerk lists the chief's employees.
            int clerk = Insert("INSERT INTO TA_Designation (TitleName, Reporting_Designation_Id) VALUES (@p0, @p1)", "Clerk " + Guid.NewGuid(), chief);
            // Ticks make the code unique to this run.
            string code = "R" + DateTime.Now.Ticks;
            Insert("INSERT INTO TA_Employee (Employee_Code_Id, Employee_FirstName, Designation_Id) VALUES (@p0, 'Meera', @p1)", code, chief);
            Site site = Site.SignIn();

            string xml = site.Get("Masters/AuthorityRemote.aspx?ID=" + clerk + "&emp=1");
            Assert.Contains("<Employee_Code_Id>" + code + "</Employee_Code_Id>", xml);

            // A title that reports to nobody gives the page, not XML.
            Assert.DoesNotContain("<NewDataSet>", site.Get("Masters/AuthorityRemote.aspx?ID=" + chief + "&emp=1"));
        }

        [Fact]
        public void SwipeCardValidationFailsOnlyForAnotherEmployeesCard()
        {
            string card = "SC" + DateTime.Now.Ticks;
            int holder = Insert("INSERT INTO TA_Employee (Employee_Code_Id, Employee_FirstName, SwipeCard) VALUES (@p0, 'Holder', @p1)", "H" + card, card);
            Site site = Site.SignIn();

            // Adding a card another employee already holds fails.
            Assert.Equal("Fail", site.Get("Masters/AjaxEmpSwipeCardValid.aspx?EmpSwipeCard=" + card + "&inType=Add"));
            // Modifying the holder's own record with its own card succeeds.
            Assert.Equal("Success", site.Get("Masters/AjaxEmpSwipeCardValid.aspx?EmpSwipeCard=" + card + "&inType=Modify&AutoID=" + holder));
            // Any other record id fails. holder + 1000 is taken not to be the holder.
            Assert.Equal("Fail", site.Get("Masters/AjaxEmpSwipeCardValid.aspx?EmpSwipeCard=" + card + "&inType=Modify&AutoID=" + (holder + 1000)));
            Assert.Equal("Success", site.Get("Masters/AjaxEmpSwipeCardValid.aspx?EmpSwipeCard=FREE" + card + "&inType=Add"));
        }

        [Fact]
        public void ConfigurationControlsCreationWritesTheRowWithLocalisedMessages()
        {
            // The answer is a fragment that starts and ends with the table, not a whole page. The
            // control id is appended to each field name.
            string html = Site.SignIn().Get("Masters/ConfigurationControlsCreation.aspx?controlID=4");
            Assert.StartsWith("<table id='tbl_LeavePolicy'", html);
            Assert.Contains("name='txt_From4'", html);
            Assert.Contains("name='txt_RoundedAs4'", html);
            Assert.Contains("RoundoffValidation(this,4,'Enter Start Time.", html);
            Assert.Contains("id=\"Del_Button4\" type=\"button\" value=\"Delete\"", html);
            Assert.EndsWith("</table >", html);
        }
    }
}
