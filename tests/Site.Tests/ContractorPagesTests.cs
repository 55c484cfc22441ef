using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;
using static Site.Tests.Site;

namespace Site.Tests
{
    /// <summary>
    /// The contractor pages: contractors and their logins (administrator), and a contractor's own employees.
    /// </summary>
    public class ContractorPagesTests
    {
        /// <summary>A contractor whose login (user name = code) has the password; answers its id.</summary>
        private static int Contractor(string code, string password)
        {
            int id = Insert("INSERT INTO TA_Contractor (Contractor_Code, Contractor_Name) VALUES (@p0, 'Crew')", code);
            Insert("INSERT INTO TA_User (UserName, Password, UserGroup_Id, Contractor_Id) VALUES (@p0, SHA2(@p1, 256), 2, @p2)", code, password, id);
            return id;
        }

        private static int Employee(int contractorId, string code, string name, object dateOfJoining)
        {
            return Insert("INSERT INTO TA_Employee (Employee_Code_Id, Employee_FirstName, Contractor_Id, DateOfJoining) VALUES (@p0, @p1, @p2, @p3)",
                code, name, contractorId, dateOfJoining);
        }

        private static string Message(string html)
        {
            return Regex.Match(html, "<span id=\"lbl(?:Error|Success)\">([^<]*)</span>").Groups[1].Value;
        }

        private static Dictionary<string, string> ContractorForm(string code, string name, string userName, string password)
        {
            return new Dictionary<string, string> {
                { "txtContractorCode", code }, { "txtContractorName", name }, { "txtContactPerson", "Ravi" },
                { "txtEmailId", "crew@example.com" }, { "txtPhoneNumber", "98450" }, { "txtUserName", userName },
                { "txtPassword", password }, { "ddlUserGroup", "2" }, { "ddlStatus", "1" }, { "btnSave", "Save" } };
        }

        [Fact]
        public void ContractorAddSavesTheContractorWithALoginThatSignsIn()
        {
            string code = Unique("CA");
            Site admin = Site.SignIn();
            admin.Get("Masters/TA_UI_Master_ContractorAdd.aspx");
            // A new contractor without a password is refused.
            Assert.Equal("Enter the password.", Message(admin.PostBack(ContractorForm(code, "Build Crew", code.ToLower(), ""))));
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM TA_Contractor WHERE Contractor_Code = @p0", code));

            admin.PostBack(ContractorForm(code, "Build Crew", code.ToLower(), "f1rst"));

            Assert.Equal("/Masters/TA_UI_Master_ContractorList.aspx", admin.Address.AbsolutePath);
            Assert.Contains("msg=Contractor+added+successfully.", admin.Address.Query);
            Assert.Equal("Build Crew|Ravi|crew@example.com|98450|1", Site.Sql(
                "SELECT CONCAT_WS('|', Contractor_Name, ContactPerson, EmailId, Phone_Number, CreatedBy) FROM TA_Contractor WHERE Contractor_Code = @p0", code));
            Assert.Equal("1|2|1", Site.Sql(
                "SELECT CONCAT_WS('|', u.Password = SHA2('f1rst', 256), u.UserGroup_Id, u.Status) FROM TA_User u JOIN TA_Contractor c ON c.Contractor_Id = u.Contractor_Id WHERE c.Contractor_Code = @p0", code));

            Site contractor = Site.SignIn(code.ToLower(), "f1rst");
            contractor.Get("Masters/TA_UI_Contractor_EmployeeAdd.aspx");
            Assert.Equal("/Masters/TA_UI_Contractor_EmployeeAdd.aspx", contractor.Address.AbsolutePath);
        }

        [Fact]
        public void ContractorAddEditsAContractorAndRefusesADuplicateCodeOrUserName()
        {
            string code = Unique("CE");
            int id = Contractor(code, "old");
            Site admin = Site.SignIn();
            string html = admin.Get("Masters/TA_UI_Master_ContractorAdd.aspx?ContractorId=" + id);
            Assert.Contains("Edit Contractor", html);
            Assert.Contains("value=\"" + code + "\"", html);

            admin.PostBack(ContractorForm(code, "Renamed Crew", code, "n3w"));
            Assert.Contains("msg=Contractor+updated+successfully.", admin.Address.Query);
            Assert.Equal("Renamed Crew", Site.Sql("SELECT Contractor_Name FROM TA_Contractor WHERE Contractor_Id = @p0", id));
            Assert.Equal(1L, Site.Sql("SELECT COUNT(*) FROM TA_User WHERE Contractor_Id = @p0 AND Password = SHA2('n3w', 256)", id));

            admin.Get("Masters/TA_UI_Master_ContractorAdd.aspx");
            Assert.StartsWith("Duplicate contractor code", Message(admin.PostBack(ContractorForm(code, "Copy", Unique("u"), "pw"))));
            Assert.StartsWith("Duplicate user name", Message(admin.PostBack(ContractorForm(Unique("CN"), "Copy", code, "pw"))));
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM TA_Contractor WHERE Contractor_Name = 'Copy'"));
        }

        [Fact]
        public void ContractorModifySavesDetailsAndPlacesAndCreatesThenUpdatesTheLogin()
        {
            string code = Unique("CM");
            int id = Insert("INSERT INTO TA_Contractor (Contractor_Code, Contractor_Name, ContactPerson) VALUES (@p0, 'Old Name', 'Anu')", code);
            int country = Insert("INSERT INTO TA_Country (Title) VALUES (@p0)", Unique("Land"));
            int state = Insert("INSERT INTO TA_State (Title, Country_Id) VALUES ('Kerala', @p0)", country);
            int city = Insert("INSERT INTO TA_City (Title, State_Id) VALUES ('Kochi', @p0)", state);
            Site admin = Site.SignIn();
            string url = "Masters/TA_UI_Master_EmployeeContractorModify.aspx?Id=" + id;
            Assert.Contains("value=\"Old Name\"", admin.Get(url));

            Dictionary<string, string> form = new Dictionary<string, string> {
                { "txt_ContractorID", code }, { "txt_ContractorName", "D'Souza Works" }, { "txt_EmailID", "dsouza@x" },
                { "txt_Mobileno", "4840" }, { "txt_ContactorAddress", "" }, { "txt_Street1", "1 Main Rd" }, { "txt_Street2", "" },
                { "txt_District", "Ernakulam" }, { "txt_Pincode", "682001" }, { "txt_GSTNumber", "32ABCDE1234F1Z5" },
                { "txt_UserName", "" }, { "txt_Password", "" }, { "ddl_UserGroup", "2" },
                { "ddl_Country", country.ToString() }, { "ddl_State", "0" }, { "ddl_City", "0" } };
            Assert.Contains(">Kerala</option>", admin.PostBack(form, "ddl_Country"));
            form["ddl_State"] = state.ToString();
            Assert.Contains(">Kochi</option>", admin.PostBack(form, "ddl_State"));
            form["ddl_City"] = city.ToString();

            // An e-mail without a proper domain is refused and nothing is saved.
            Assert.Contains("alert('Enter valid email.');", admin.PostBack(form, "btn_add"));
            Assert.Equal("Old Name", Site.Sql("SELECT Contractor_Name FROM TA_Contractor WHERE Contractor_Id = @p0", id));

            // The details are saved, but a new login needs a password.
            form["txt_EmailID"] = "dsouza@x.in";
            Assert.Contains("alert('Contractor updated but login credentials failed: Enter the password.');", admin.PostBack(form, "btn_add"));
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM TA_User WHERE Contractor_Id = @p0", id));
            form["txt_Password"] = "f1rst";
            Assert.Contains("location.replace('TA_UI_Master_EmployeeContractorList.aspx')", admin.PostBack(form, "btn_add"));
            Assert.Equal("D'Souza Works|Anu|dsouza@x.in|4840|1 Main Rd|Ernakulam|682001|32ABCDE1234F1Z5|" + country + "|" + state + "|" + city, Site.Sql(
                "SELECT CONCAT_WS('|', Contractor_Name, ContactPerson, EmailId, Phone_Number, Street1, District, Pincode, GSTNumber, CountryID, StateID, CityID) FROM TA_Contractor WHERE Contractor_Id = @p0", id));
            Assert.Equal(code + "|1|2|1", Site.Sql(
                "SELECT CONCAT_WS('|', UserName, Password = SHA2('f1rst', 256), UserGroup_Id, Status) FROM TA_User WHERE Contractor_Id = @p0", id));

            // The login now exists: it is updated, and the contact person and a disabled login stay as they were.
            Site.Sql("UPDATE TA_User SET Status = 0 WHERE Contractor_Id = @p0", id);
            admin.Get(url);
            form["txt_UserName"] = code + "x";
            form["txt_Password"] = "s3cret";
            admin.PostBack(form, "btn_add");
            Assert.Equal(1L, Site.Sql("SELECT COUNT(*) FROM TA_User WHERE Contractor_Id = @p0", id));
            Assert.Equal(code + "x|0|Anu", Site.Sql(
                "SELECT CONCAT_WS('|', u.UserName, u.Status, c.ContactPerson) FROM TA_User u JOIN TA_Contractor c ON c.Contractor_Id = u.Contractor_Id WHERE u.Password = SHA2('s3cret', 256) AND u.Contractor_Id = @p0", id));
        }

        [Fact]
        public void ContractorModifyFollowsTheRightsOnTheContractorPage()
        {
            string name = Unique("Clerks");
            int group = Insert("INSERT INTO TA_UserGroup (groupName) VALUES (@p0)", name);
            Insert("INSERT INTO TA_PageRights (groupId, Page_Id, addPrv, viewPrv) VALUES (@p0, 332, 1, 1)", group);
            Insert("INSERT INTO TA_User (UserName, Password, UserGroup_Id) VALUES (@p0, SHA2('pw', 256), @p1)", name, group);
            int id = Contractor(Unique("CR"), "pw");

            Site clerk = Site.SignIn(name, "pw");
            clerk.Get("Masters/TA_UI_Master_EmployeeContractorModify.aspx?Id=" + id);
            Assert.Equal("/Masters/TA_UI_Master_EmployeeContractorModify.aspx", clerk.Address.AbsolutePath);
        }

        [Fact]
        public void ContractorAddsAnEmployeeWithAnAuditRow()
        {
            string code = Unique("CA");
            int contractorId = Contractor(code, "pw");
            int designation = Insert("INSERT INTO TA_Designation (TitleName) VALUES (@p0)", Unique("Mason"));
            string employee = Unique("E");
            Site contractor = Site.SignIn(code, "pw");
            contractor.Get("Masters/TA_UI_Contractor_EmployeeAdd.aspx");
            Dictionary<string, string> form = new Dictionary<string, string> {
                { "txtEmpCode", employee }, { "txtFirstName", "Suresh" }, { "ddlDesignation", designation.ToString() },
                { "txtDOJ", "2024-03-05" }, { "txtPhone", "555" }, { "btnSave", "Save" } };

            Assert.Equal("Invalid Date of Joining. Use dd-MM-yyyy format.", Message(contractor.PostBack(form)));
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM TA_Employee WHERE Employee_Code_Id = @p0", employee));

            form["txtDOJ"] = "05-03-2024";
            Assert.Equal("Employee added successfully.", Message(contractor.PostBack(form)));
            Assert.Equal(contractorId + "|Suresh|" + designation + "|2024-03-05|555|0", Site.Sql(
                "SELECT CONCAT_WS('|', Contractor_Id, Employee_FirstName, Designation_Id, DateOfJoining, Phone_Number, InActive_Status) FROM TA_Employee WHERE Employee_Code_Id = @p0", employee));
            Assert.Equal("ADD|Suresh", Site.Sql(
                "SELECT CONCAT_WS('|', a.Action, a.New_Value) FROM TA_ContractorAuditLog a JOIN TA_Employee e ON e.Employee_Id = a.Employee_Id WHERE e.Employee_Code_Id = @p0 AND a.Contractor_Id = @p1", employee, contractorId));

            Assert.StartsWith("Duplicate employee code", Message(contractor.PostBack(form)));
        }

        [Fact]
        public void ContractorSetsOneOfItsActiveEmployeesInactive()
        {
            string code = Unique("CI");
            int contractorId = Contractor(code, "pw");
            int worker = Employee(contractorId, Unique("W"), "Worker <Jr>", null);
            Employee(contractorId, Unique("L"), "Leaver", null);
            Site.Sql("UPDATE TA_Employee SET InActive_Status = 1 WHERE Employee_FirstName = 'Leaver' AND Contractor_Id = @p0", contractorId);
            Employee(Contractor(Unique("CO"), "pw"), Unique("O"), "Outsider", null);

            Site contractor = Site.SignIn(code, "pw");
            string html = contractor.Get("Masters/TA_UI_Contractor_EmployeeInactive.aspx");
            Assert.Contains("<td>Worker &lt;Jr&gt;</td>", html);
            Assert.DoesNotContain("Leaver", html);
            Assert.DoesNotContain("Outsider", html);

            string button = Regex.Match(html, "<td>Worker &lt;Jr&gt;</td>.*?__doPostBack\\(&#39;([^&]+)&#39;", RegexOptions.Singleline).Groups[1].Value;
            html = contractor.PostBack(new Dictionary<string, string>(), button);
            Assert.Equal("Employee [Worker &lt;Jr&gt;] has been deactivated.", Message(html));
            Assert.DoesNotContain("<td>Worker &lt;Jr&gt;</td>", html);
            Assert.Equal("1|INACTIVE|0|1", Site.Sql(
                "SELECT CONCAT_WS('|', e.InActive_Status, a.Action, a.Old_Value, a.New_Value) FROM TA_Employee e JOIN TA_ContractorAuditLog a ON a.Employee_Id = e.Employee_Id WHERE e.Employee_Id = @p0", worker));
        }

        [Fact]
        public void ContractorModifiesAnEmployeeAndLogsTheOldAndNewName()
        {
            string code = Unique("CM");
            int contractorId = Contractor(code, "pw");
            int designation = Insert("INSERT INTO TA_Designation (TitleName) VALUES (@p0)", Unique("Welder"));
            int joined = Employee(contractorId, Unique("J"), "Joined", new DateTime(2023, 1, 9));
            int fresh = Employee(contractorId, Unique("F"), "Fresh", null);
            Site contractor = Site.SignIn(code, "pw");
            contractor.Get("Masters/TA_UI_Contractor_EmployeeModify.aspx");

            Assert.Contains("value=\"09-01-2023\"", contractor.PostBack(new Dictionary<string, string> { { "ddlEmployee", joined.ToString() } }, "ddlEmployee"));
            // The next employee, who has no date of joining, does not get the one shown before.
            string html = contractor.PostBack(new Dictionary<string, string> { { "ddlEmployee", fresh.ToString() } }, "ddlEmployee");
            Assert.Contains("value=\"Fresh\"", html);
            Assert.DoesNotContain("value=", Regex.Match(html, "<input[^>]*name=\"txtDOJ\"[^>]*>").Value);

            Dictionary<string, string> form = new Dictionary<string, string> {
                { "ddlEmployee", fresh.ToString() }, { "txtFirstName", "Fresh Hand" }, { "ddlDesignation", designation.ToString() },
                { "txtDOJ", "01-04-2024" }, { "txtPhone", "777" }, { "btnSave", "Save" } };
            Assert.Equal("Employee updated successfully.", Message(contractor.PostBack(form)));
            Assert.Equal("Fresh Hand|" + designation + "|2024-04-01|777", Site.Sql(
                "SELECT CONCAT_WS('|', Employee_FirstName, Designation_Id, DateOfJoining, Phone_Number) FROM TA_Employee WHERE Employee_Id = @p0", fresh));
            // A second save logs the name the first stored.
            form["txtFirstName"] = "Fresh Hands";
            contractor.PostBack(form);
            Assert.Equal("MODIFY Fresh|Fresh Hand,MODIFY Fresh Hand|Fresh Hands", Site.Sql(
                "SELECT GROUP_CONCAT(Action, ' ', Old_Value, '|', New_Value ORDER BY Audit_Id) FROM TA_ContractorAuditLog WHERE Employee_Id = @p0", fresh));
        }

        [Fact]
        public void ContractorEmployeePagesSendOthersToTheSignIn()
        {
            foreach (string page in new[] { "TA_UI_Contractor_EmployeeAdd", "TA_UI_Contractor_EmployeeInactive", "TA_UI_Contractor_EmployeeModify" })
            {
                Site admin = Site.SignIn();
                admin.Get("Masters/" + page + ".aspx");
                Assert.Equal("/Index.aspx", admin.Address.AbsolutePath);
            }
        }
    }
}
