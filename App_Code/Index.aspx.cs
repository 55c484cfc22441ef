using System;
using System.Data;
using System.Data.Common;
using System.Web;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// The sign-in page, where the site starts: checks the user name and password against the users table,
/// sets the session values the pages read and opens the dashboard.
/// </summary>
public partial class Index : System.Web.UI.Page
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    protected void btnLogin_Click(object sender, EventArgs e)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_CheckLogin", txtUserName.Text.Trim(),
            Masters_TA_UI_Master_ContractorAdd.ComputeSHA256(txtPassword.Text));
        DataSet ds = DBCon.ExecuteDataSet(cmd);
        if (ds.Tables[0].Rows.Count == 0)
        {
            lblMessage.Text = "Invalid user name or password.";
            return;
        }

        DataRow user = ds.Tables[0].Rows[0];
        Session.Clear();
        // The site's settings: date and time formats, site map provider, grid style, dashboard, package.
        foreach (DataRow setting in ds.Tables[1].Rows)
        {
            Session[Convert.ToString(setting["Setting_Key"])] = Convert.ToString(setting["Setting_Value"]);
        }
        Session["Session_ActiveLanguage"] = "Resources.Resource_EN";
        Session["UserId"] = Convert.ToInt32(user["User_Id"]);
        Session["user"] = Convert.ToString(user["Employee_FirstName"]);
        Session["userGroup_Id"] = Convert.ToInt32(user["UserGroup_Id"]);
        Session["UserGroupName"] = Convert.ToString(user["groupName"]);
        Session["GradeLevel"] = Convert.ToString(user["GradeLevel"]);
        Session["ReportsBasedOn"] = Convert.ToInt32(user["ReportsBasedOn"]) == 1 ? "True" : "False";
        Session["parentLevelId"] = 0;
        Session["EmpAutoID"] = Convert.ToInt32(user["Employee_Id"]);
        Session["EmployeeId"] = Convert.ToString(user["Employee_Code_Id"]);
        Session["EmployeeCodeId"] = Convert.ToString(user["Employee_Code_Id"]);
        if (user["Contractor_Id"] != DBNull.Value)
        {
            Session["UserType"] = "Contractor";
            Session["ContractorId"] = Convert.ToInt32(user["Contractor_Id"]);
        }
        else
        {
            Session["UserType"] = "Employee";
        }
        // The signed-in employee's entry, which sign-out looks for before it records the logout.
        Cache.Insert(Convert.ToString(user["Employee_Code_Id"]).ToUpper(), Session.SessionID, null,
            System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(Session.Timeout));

        Response.Redirect("DashBoard.aspx", false);
    }
}
