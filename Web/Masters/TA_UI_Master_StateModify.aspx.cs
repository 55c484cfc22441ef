/*
 * Edits one state record, its name and country. On every request Page_Load loads localized
 * resources and labels and checks modify rights for menu 226. It reads the state id from the query
 * string and the employee id from session. On the first load it fills the country list, loads the
 * record into the form, adds a confirm prompt to Save and registers a max-length script. Save
 * rejects a name the duplicate check reports, otherwise updates the record, alerts and goes back
 * to the state list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Reflection;

public partial class Masters_TA_UI_Master_StateModify : Base.BasePage
{

    ResourceManager rm;
    CultureInfo ci;
    /// <summary>
    /// Read again on every request; a missing "ID" converts to 0.
    /// </summary>
    int SID;
    int EmpID;
    /// <summary>
    /// Holds the startup script text; a new page instance per request means it starts empty each
    /// time.
    /// </summary>
    string strSetAlert;

    Cls_CheckUser objCheckUser = new Cls_CheckUser();
    DataSet ds_Checkuser = new DataSet();
    GenericEventdata objgeneric = new GenericEventdata();
    cls_Common objCommon = new cls_Common();

    protected override void Page_Load(object sender, System.EventArgs e)
    {
        base.Page_Load(sender, e);
        string strDefaultCulture = Convert.ToString(Session["Session_ActiveLanguage"]);

        rm = new ResourceManager(strDefaultCulture, Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;

        site.SiteMapProvider = Convert.ToString(Session["SiteMapProvider"]);
        // LoadStrings sets the text of ddl_Country's first item, so the list must already hold an
        // item at index 0 before fillcountry runs.
        LoadStrings(ci);

        // Response.Redirect ends the request by default, so a user without the right never reaches
        // the code below.
        UserRights();

        SID = Convert.ToInt32(Request.QueryString["ID"]);
        ddl_Country.Focus();
        EmpID = Convert.ToInt32(Session["EmpAutoID"]);
        if (!IsPostBack)
        {
            string strUserGroupName = Convert.ToString(Session["UserGroupName"]);
            DataSet ds = objgeneric.Getstate(SID, strUserGroupName);
            fillcountry();
            // The record is expected to have at least one row; with none, Rows[0] throws.
            ddl_Country.SelectedValue = Convert.ToString(ds.Tables[0].Rows[0]["countryID"]);
            txt_StateName.Text = Convert.ToString(ds.Tables[0].Rows[0]["state"]);
            ds.Dispose();


            //==========Validations==============
            btn_save.OnClientClick = "if(Page_ClientValidate()) return confirm('" + rm.GetString("Alert_ConfirmSave", ci) + "');return false;";
            strSetAlert += "<script language='javascript'>";
            strSetAlert = strSetAlert + "MaxLengthh('" + rm.GetString("Alert_MaximumLengthis", ci) + "');";
            strSetAlert += "</script>";
            // The key "MaxLengthh" registers the script only once per page.
            Page.RegisterStartupScript("MaxLengthh", strSetAlert);
            objCommon.menu("EmployeeMaster", "226");
        }
    }

    protected void btn_save_Click(object sender, System.EventArgs e)
    {
        int CountryID = Convert.ToInt32(ddl_Country.SelectedValue);
        // The name goes to the duplicate check and the update as parameters, quotes as typed.
        string strStateName = txt_StateName.Text.Trim();

        // A count above zero means the check found a clash for this name and country, so no update
        // is made.
        int count = objgeneric.CheckStateCityInsertUpdate("M", SID, strStateName, CountryID, 2);
        if (count > 0)
        {
            base.Message(rm.GetString("Masters_Generic_State_Already_Declared", ci));
            return;
        }

        objgeneric.Updatestate(SID, strStateName, CountryID, EmpID);

        // location.replace swaps the edit page out of the browser history after the alert, so
        // going back does not return to the edit page.
        string popupScript = "alert('" + rm.GetString("Alert_Statemodifiedsuccessfully", ci) + "');location.replace('TA_UI_Master_StateList.aspx');";
        ClientScript.RegisterStartupScript(GetType(), "alertBox", popupScript, true);
    }

    protected void btn_Cancel_Click(object sender, System.EventArgs e)
    {
        Response.Redirect("TA_UI_Master_StateList.aspx");
    }


    private void fillcountry()
    {
        string strType = string.Empty;
        DataSet ds1 = objgeneric.Getcountries(strType);
        // With no rows the list keeps its existing items, and the dataset is still disposed.
        if (ds1.Tables[0].Rows.Count > 0)
        {
            ddl_Country.DataSource = ds1;
            ddl_Country.DataTextField = "country";
            ddl_Country.DataValueField = "ID";
            ddl_Country.DataBind();
        }
        ds1.Dispose();
        foreach (ListItem li in ddl_Country.Items)
        {
            // The title attribute shows each country's full name as a tooltip.
            li.Attributes.Add("title", li.Text);
        }
    }

    private void LoadStrings(CultureInfo ci)
    {
        lbl_CountryName.Text = rm.GetString("Country_Name", ci);
        lbl_StateName.Text = rm.GetString("State_Name", ci);
        lbl_IndicatesMandatoryFields.Text = rm.GetString("IndicatesMandatoryFields", ci);
        RequiredFieldValidator1.ErrorMessage = rm.GetString("Validator_State_CountryName", ci);
        RequiredFieldValidator3.ErrorMessage = rm.GetString("Validator_State_StateName", ci);
        lbl_HeaderState.Text = rm.GetString("Masters_Generic_State", ci);

        btn_save.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Save", ci);
        btn_Cancel.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Back", ci);

        ddl_Country.Items[0].Text = rm.GetString("Select", ci);


    }

    /// <summary>
    /// Checks modify rights on menu 226 for the session's user group.
    /// </summary>
    private void UserRights()
    {
        //check the user rights
        ds_Checkuser = objCheckUser.checkRights(226, Convert.ToInt32(Session["userGroup_Id"]), "modifyPrv");
        // No rows means the group lacks the modify right.
        if (ds_Checkuser.Tables[0].Rows.Count == 0)
        {
            Response.Redirect("MasterLandingPage.aspx");
        }
    }
}
