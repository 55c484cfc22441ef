/*
 * Edits one grade's name and level, chosen by the Id query value. Every request loads the language
 * strings and checks modify rights. The first request fills the name box and level list from
 * Getgrade, adds a confirm step to the save button and registers a max-length script. On save,
 * btn_add_Click rejects the name when CheckGradeName_Updates returns a positive count; otherwise
 * it updates the grade with the session's EmpAutoID and returns to the grade list.
 */
using System;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Globalization;

using System.Resources;
using System.Reflection;

public partial class Masters_TA_UI_Master_GradeModify : Base.BasePage
{

    #region "Class Instantiation....."
    Cls_CheckUser objCheckUser = new Cls_CheckUser();
    DataSet ds_Checkuser = new DataSet();
    ResourceManager rm;
    CultureInfo ci;
    cls_Common objcommon = new cls_Common();
    string strSetAlert;
    int GradeID;
    int EmpId;
    GenericEventdata objGeneric = new GenericEventdata();
    #endregion
    #region "Event Handlers....Page Load"
    protected override void Page_Load(object sender, System.EventArgs e)
    {
        base.Page_Load(sender, e);
        EmpId = Convert.ToInt32(Session["EmpAutoID"].ToString());

        string sessionActiveLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);
        rm = new System.Resources.ResourceManager(sessionActiveLanguage, Assembly.Load("App_GlobalResources"));          // To get the session variable details for assigning the resultmanger of the language.
        ci = System.Threading.Thread.CurrentThread.CurrentCulture;
        site.SiteMapProvider = Convert.ToString(Session["SiteMapProvider"]);

        //Calling The Language Of Page
        LoadStrings(ci);
        UserRights();
        txt_GradeName.Focus();
        // Convert.ToInt16 turns a missing Id into 0 and throws for values above 32767. The id is
        // read again on every request, so the save postback still has it.
        GradeID = Convert.ToInt16(Request.QueryString["Id"]);

        if (IsPostBack == false)
        {
            string strListName = string.Empty;
            DataSet DSGrade = objGeneric.Getgrade(GradeID, strListName);

            if (DSGrade.Tables[0].Rows.Count > 0)
            {
                txt_GradeName.Text = DSGrade.Tables[0].Rows[0]["Grade_Name"].ToString();
                // Setting SelectedValue to a level that is not among ddl_Grade's items throws, so
                // stored levels must match the list's item values.
                ddl_Grade.SelectedValue = DSGrade.Tables[0].Rows[0]["Grade_Level"].ToString();
            }
            DSGrade.Dispose();
            // The save click posts back only when client validation passes and the user confirms;
            // otherwise return false cancels it.
            btn_add.OnClientClick = "if(Page_ClientValidate()) return confirm('" + rm.GetString("Alert_ConfirmSave", ci) + "');return false;";
            // strSetAlert starts as null, and += treats null as empty, so the script begins with
            // the opening tag.
            strSetAlert += "<script language='javascript'>";
            strSetAlert = strSetAlert + "MaxLengthh('" + rm.GetString("Alert_MaximumLengthis", ci) + "');";
            strSetAlert += "</script>";
            Page.RegisterStartupScript("MaxLengthh", strSetAlert);
            objcommon.menu("EmployeeMaster", "228");

        }

    }
    #endregion
    #region "Event Handlers.... Add Button"
    protected void btn_add_Click(object sender, EventArgs e)
    {
        string GradeName = txt_GradeName.Text.Trim();
        int GradeLevel = Convert.ToInt16(ddl_Grade.SelectedValue);

        // A count above 0 blocks the update and keeps the user on the page with the
        // already-declared message.
        int CheckGradeCount = objGeneric.CheckGradeName_Updates(GradeID, GradeName);
        if (CheckGradeCount > 0)
        {
            Message(rm.GetString("Masters_Generic_Grade_Already_Declared", ci));
        }
        else
        {
            objGeneric.UpdateGrade(GradeID, GradeName, GradeLevel, EmpId);
            string returnUrl = "TA_UI_Master_GradeList.aspx";
            MessageWithRedirect(rm.GetString("Alert_Grademodifiedsuccessfully", ci), returnUrl);
        }
    }
    #endregion
    #region "Event Handlers.... Back Button"
    protected void btn_Cancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("TA_UI_Master_GradeList.aspx");
    }
    #endregion
    #region "LoadStrings Method"
    private void LoadStrings(CultureInfo ci)
    {
        lbl_GradeName.Text = rm.GetString("Grade_GradeName", ci);
        lbl_GradeLevel.Text = rm.GetString("Grade_GradeLevel", ci);
        lbl_IndicatesMandatoryFields.Text = rm.GetString("IndicatesMandatoryFields", ci);
        RequiredFieldValidator2.ErrorMessage = rm.GetString("Validator_Grade_GradeName", ci);
        RequiredFieldValidator1.ErrorMessage = rm.GetString("Validator_Grade_GradeLevel", ci);
        lbl_HeaderGrade.Text = rm.GetString("Masters_Generic_Grade", ci);
        btn_add.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Save", ci);
        btn_Cancel.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Back", ci);
        ddl_Grade.Items[0].Text = rm.GetString("Select", ci);
    }
    #endregion
    #region "UserRights Method"

    private void UserRights()
    {
        // The check runs on every request, postbacks included; an empty first table sends the user
        // to MasterLandingPage.aspx.
        ds_Checkuser = objCheckUser.checkRights(228, Convert.ToInt32(Session["userGroup_Id"]), "modifyPrv");
        if (ds_Checkuser.Tables[0].Rows.Count == 0)
        {
            Response.Redirect("MasterLandingPage.aspx");
        }
    }
    #endregion
}
