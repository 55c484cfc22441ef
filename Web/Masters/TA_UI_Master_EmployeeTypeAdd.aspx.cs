/*
 * Shows a form that adds an employee type, with localized text and an add-rights check. Page_Load
 * rebuilds the resource manager from the session language on every request. On the first request
 * it also checks add rights for page 95, localizes the labels and registers the confirm and
 * max-length scripts. btn_save_Click takes the category from the CatID query value and checks
 * TypeEventData for a duplicate name. It inserts only when no duplicate row comes back, then
 * alerts and sends the browser to the type list.
 */
using System;
using System.Data;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.HtmlControls;

public partial class Masters_TA_UI_Master_EmployeeTypeAdd : Base.BasePage
{
    /// <summary>
    /// rm and ci are fields because btn_save_Click reads them on postback; Page_Load sets them
    /// before any event handler runs.
    /// </summary>
    ResourceManager rm;
    CultureInfo ci;
    Cls_CheckUser objCheckUser = new Cls_CheckUser();
    DataSet ds_Checkuser = new DataSet();
    string strSetAlert;
    cls_Common objcommon = new cls_Common();
    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        string CurrentLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);
        // The session language string is used as the resource base name inside the
        // App_GlobalResources assembly.
        rm = new System.Resources.ResourceManager(CurrentLanguage, Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;
        site.SiteMapProvider = Convert.ToString(Session["SiteMapProvider"]);
        txtType.Focus();
        if (!IsPostBack)
        {
            UserRights();
            LoadStrings(ci);
            // Client validators run first; the confirm dialog appears only when they pass, and
            // returning false otherwise cancels the postback.
            btn_save.OnClientClick = "if(Page_ClientValidate()) return confirm('" + rm.GetString("Alert_ConfirmSave", ci) + "');return false;";
            strSetAlert += "<script language='javascript'>";
            strSetAlert += "MaxLengthh('" + rm.GetString("Alert_MaximumLengthis", ci) + "');";
            strSetAlert += "</script>";
            Page.RegisterStartupScript("MaxLengthh", strSetAlert);
            objcommon.menu("EmployeeMaster", "95");
        }
    }
    /// <summary>
    /// Check User Rights
    /// </summary>
    private void UserRights()
    {
        // Asking for page 95 with "addPrv" returns rows only when the user's group may add; no
        // rows sends the user to the landing page.
        ds_Checkuser = objCheckUser.checkRights(95, Convert.ToInt32(Session["userGroup_Id"]), "addPrv");
        if (ds_Checkuser.Tables[0].Rows.Count == 0)
        {
            Response.Redirect("MasterLandingPage.aspx");
        }
    }
    protected void btn_save_Click(object sender, EventArgs e)
    {
        int catid = 0;
        // A missing CatID gives Convert.ToInt32(null), which is 0.
        catid = Convert.ToInt32(Request.QueryString["CatID"]);
        string Type = txtType.Text.Trim();
        // Empty or non-numeric text in this box makes Convert.ToInt32 throw before any check runs.
        int MaxAllowedWorkingDays = Convert.ToInt32(txt_MaxAllowedWorkingDays.Text);
        DataSet ds = new DataSet();
        TypeEventData typeevent = new TypeEventData();
        // Only the Yes radio button sets the flag; any other state saves false.
        bool IsFlexibleYes = false;
        if (rbtnFlexibleYes.Checked)
            IsFlexibleYes = true;

        // Mode "I" checks the trimmed name within the category; any returned row counts as a
        // duplicate.
        ds = typeevent.CheckDuplicate("I", Type, catid);
        // If no table comes back, nothing is saved and no message appears.
        if (ds.Tables.Count > 0)
        {
            if (ds.Tables[0].Rows.Count > 0)
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "Alert", "alert('" + rm.GetString("Alert_EmployeeTypealreadyexists", ci) + "');", true);
                return;
            }
            else
            {
                // The my-profile checkbox is sent as 1 or 0, and the session's EmpAutoID is passed
                // as a string.
                typeevent.InsertUpdate("I", Type, Convert.ToString(Session["EmpAutoID"]), catid, IsFlexibleYes, chkboxMyprofile.Checked == true ? 1 : 0, MaxAllowedWorkingDays);
                string strSetAlert = "";
                strSetAlert += "<script language='javascript'>";
                strSetAlert += "alert('" + rm.GetString("Alert_EmployeeTypesavedsuccessfully", ci) + "');";
                // location.replace puts the list page in place of this page in browser history, so
                // Back does not return to the filled form.
                strSetAlert += "location.replace('TA_UI_Master_EmployeeTypelist.aspx');";
                strSetAlert += "</script>";
                // addScriptTags is false because the string already carries its own script tags.
                ScriptManager.RegisterStartupScript(this, GetType(), "Alert", strSetAlert, false);
            }
        }
    }
    private void LoadStrings(CultureInfo ci)
    {
        chkboxMyprofile.Text = rm.GetString("Isdisply_MyProf", ci);
        lbl_Type.Text = rm.GetString("Master_Type", ci);
        lbl_Header.Text = rm.GetString("Master_Type", ci);
        lbl_IndicatesMandatoryFields.Text = rm.GetString("IndicatesMandatoryFields", ci);

        btn_Cancel.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Back", ci);
        btn_save.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Save", ci);
        lblFlexibleTimings.Text = rm.GetString("FlexibleTimings", ci);
        rbtnFlexibleYes.Text = rm.GetString("Yes", ci);
        rbtnFlexibleNo.Text = rm.GetString("Grid_False", ci);
        RequiredFieldValidator3.ErrorMessage = rm.GetString("Validator_EnterType", ci);
        lbl_MaxAllowedWorkingDays.Text = rm.GetString("Master_MaxAllowedWorkingDays", ci);
    }
    protected void btn_Cancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("TA_UI_Master_EmployeeTypelist.aspx");
    }
}
