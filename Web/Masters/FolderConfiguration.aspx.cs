/*
 * Lets a user view and save four folder paths (employee master, approved absence, approved
 * attendance and attendance data) through EmployeeEventData. On the first request, Page_Load
 * checks rights, which either shows or hides the save button or redirects away. It then sets up
 * the menu and fills the text boxes through bindFolderData. On save, btn_Save_Click requires at
 * least one path and requires every filled path to exist as a directory. It stops at the first
 * failing rule with a browser alert; otherwise it stores all four values and reloads them from
 * storage.
 */
using System;
using System.Configuration;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.IO;

public partial class Masters_FolderConfiguration : Base.BasePage
{
    #region "  class Instantiations"
    Cls_CheckUser objCheckUser = new Cls_CheckUser();
    DataSet ds_Checkuser = new DataSet();
    ResourceManager rm;
    CultureInfo ci;
    cls_Common objcommon = new cls_Common();

    string source_Language;
    EmployeeEventData objEmployee = new EmployeeEventData();

    #endregion

    #region "page load event"
    protected override void Page_Load(object sender, System.EventArgs e)
    {
        base.Page_Load(sender, e);

        string sessionActiveLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);
        // The resource manager is built from the base name held in the session, so the session's
        // language decides which resource set later lookups use.
        rm = new System.Resources.ResourceManager(sessionActiveLanguage, Assembly.Load("App_GlobalResources"));          // To get the session variable details for assigning the resultmanger of the language.
        ci = System.Threading.Thread.CurrentThread.CurrentCulture;

        site.SiteMapProvider = Convert.ToString(Session["SiteMapProvider"]);

        // Rights, menu and folder data load only on the first request; on postbacks the controls
        // keep their values from view state, so the save handler sees what the user typed.
        if (IsPostBack == false)
        {
            UserRights();
            LoadStrings(ci);


            objcommon.menu("Configuration", "276"); //276-form id of FolderConfiguration 
            bindFolderData();
        }
    }
    #endregion

    #region "LoadStrings"

    private void LoadStrings(CultureInfo ci)
    {
    

    }
    #endregion

    #region "UserRights.................."

    /// <summary>
    /// The rights DataSet is cached in view state, so a later call on the same page reuses it
    /// instead of calling checkRights again. An empty first table means there is no rights row for
    /// the group and sends the user to MasterLandingPage.aspx. Otherwise the save button shows only
    /// when addPrv is non-null and equals 1.
    /// </summary>
    private void UserRights()
    {
        if ((ViewState["vs_ds_Checkuser"] == null))
        {
            ds_Checkuser = objCheckUser.checkRights(243, Convert.ToInt32(Session["userGroup_Id"]), string.Empty);
            ViewState["vs_ds_Checkuser"] = ds_Checkuser;
        }
        else
        {
            ds_Checkuser = (DataSet)ViewState["vs_ds_Checkuser"];

        }
        if (ds_Checkuser.Tables[0].Rows.Count > 0)
        {
            if (ds_Checkuser.Tables[0].Rows[0]["addPrv"] != DBNull.Value && Convert.ToInt32(ds_Checkuser.Tables[0].Rows[0]["addPrv"]) == 1)
            {
                btn_Save.Visible = true;

            }
            else
            {
                btn_Save.Visible = false;

            }

        }
        else
        {
            Response.Redirect("MasterLandingPage.aspx");
        }
    }
    #endregion

    private void bindFolderData()
    {
        // Only the first row of the first table is read. A column whose string value is empty,
        // including DBNull, leaves its text box unchanged rather than clearing it, so after a save
        // a field stored empty keeps whatever it currently shows.
        DataSet ds = objEmployee.GetFolderPathDetails();
        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
        {
            if (Convert.ToString(ds.Tables[0].Rows[0]["EmployeeFolderPath"]) != "")
                txtempMaster.Text = Convert.ToString(ds.Tables[0].Rows[0]["EmployeeFolderPath"]);

            if (Convert.ToString(ds.Tables[0].Rows[0]["LeaveFolderPath"]) != "")
                txtApprovedAbsence.Text = Convert.ToString(ds.Tables[0].Rows[0]["LeaveFolderPath"]);

            if (Convert.ToString(ds.Tables[0].Rows[0]["OndutyFolderPath"]) != "")
                txtApprovedAttendance.Text = Convert.ToString(ds.Tables[0].Rows[0]["OndutyFolderPath"]);

            if (Convert.ToString(ds.Tables[0].Rows[0]["AttendanceData"]) != "")
                txtAttendancedata.Text = Convert.ToString(ds.Tables[0].Rows[0]["AttendanceData"]);
        }
    }

    protected void btn_Save_Click(object sender, EventArgs e)
    {
        // The checks below form one chain: the first failing rule registers its alert and nothing
        // is saved. Every alert uses the key alertBox, so at most one shows per request.
        // Directory.Exists runs on the web server, so each path must exist as seen from the server
        // process.
        if (Page.IsValid == true)
        {
            String stralert = "";

            if((txtempMaster.Text == "") && (txtApprovedAttendance.Text == "") && (txtApprovedAbsence.Text == "") && (txtAttendancedata.Text == ""))
            {
                stralert = "alert('Please mention any one folder path for saving');";
                Page.ClientScript.RegisterStartupScript(GetType(), "alertBox", stralert, true);
            }
           
            else if (txtempMaster.Text != "" && Directory.Exists(txtempMaster.Text) == false)
            {
                stralert = "alert('The specified folder in employee master field is not available, please ensure the specified folder path is correct.');";
                Page.ClientScript.RegisterStartupScript(GetType(), "alertBox", stralert, true);
            }

            else if (txtApprovedAttendance.Text != "" && Directory.Exists(txtApprovedAttendance.Text) == false)
            {
                stralert = "alert('The specified folder in approved attendance field is not available, please ensure the specified folder path is correct.');";
                Page.ClientScript.RegisterStartupScript(GetType(), "alertBox", stralert, true);
            }

            else if (txtApprovedAbsence.Text != "" && Directory.Exists(txtApprovedAbsence.Text) == false)
            {
                stralert = "alert('The specified folder in approved absence is not available, please ensure the specified folder path is correct.');";
                Page.ClientScript.RegisterStartupScript(GetType(), "alertBox", stralert, true);
            }

            else if (txtAttendancedata.Text != "" && Directory.Exists(txtAttendancedata.Text) == false)
            {
                stralert = "alert('The specified folder in Timecheck - Attendance Data is not available, please ensure the specified folder path is correct.');";
                Page.ClientScript.RegisterStartupScript(GetType(), "alertBox", stralert, true);
            }

            else if (txtempMaster.Text != "" || txtApprovedAttendance.Text != "" || txtApprovedAbsence.Text != "" || txtAttendancedata.Text != "")
            {
                objEmployee.InsertFolderPath(txtempMaster.Text, txtApprovedAttendance.Text, txtApprovedAbsence.Text, txtAttendancedata.Text, Convert.ToInt32(Session["EmpAutoID"]));
                bindFolderData();
                stralert = "alert('Folder details are saved successfully.');";
                Page.ClientScript.RegisterStartupScript(GetType(), "alertBox", stralert, true);
            }
        }
    }
}
