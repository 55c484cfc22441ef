/*
 * Shows one conveyance allowance policy read-only, chosen by the C_Id query value. Every request
 * sets the language resources, the page direction and stylesheets through loadcss, the label texts
 * and the policy id. The first request also checks view rights and fills the labels and boxes
 * through GetLoanEntryDetails, which passes a Hashtable of named parameters to
 * SelectConveyancePolicyDetails. Empty category and type values show as All, and gender codes 1
 * and 2 map to Male and Female, with anything else shown as Both. The allowance box shows either
 * the percentage or the fixed amount, depending on Con_type.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Data.SqlClient;
using System.Drawing.Imaging;

public partial class Masters_TA_UI_Master_ConveyanceAllowanceView : Base.BasePage
{
    #region "Class Instantiation"............
    Cls_CheckUser objCheckUser = new Cls_CheckUser();
    DataSet ds_Checkuser = new DataSet();
    ResourceManager rm;
    CultureInfo ci;
    DataSet dsPFESIPOlicy;
    long getPFESIID;
    long EmpID;
    string gstrUserGroupName = string.Empty;
    PayrollConfigurationEventData objLoanEntry = new PayrollConfigurationEventData();
    #endregion
    #region "Page_Load..............."
    protected override void Page_Load(object sender, System.EventArgs e)
    {
        base.Page_Load(sender, e);

        string sessionActiveLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);

        rm = new System.Resources.ResourceManager(sessionActiveLanguage, Assembly.Load("App_GlobalResources"));          // To get the session variable details for assigning the resultmanger of the language.
        ci = System.Threading.Thread.CurrentThread.CurrentCulture;
        // The session must hold EmpAutoID, since ToString is called on it directly and int.Parse
        // needs a whole number within int range.
        EmpID = int.Parse(Session["EmpAutoID"].ToString());
        // loadcss runs before LoadStrings and replaces rm with a new manager for the same session
        // language, so both use the same resource set.
        loadcss();
        LoadStrings(ci);
        // Convert.ToInt64 turns a missing C_Id into 0, so the lookup then asks for policy id 0; a
        // non-numeric value throws.
        getPFESIID = Convert.ToInt64(Request.QueryString["C_Id"]);
        gstrUserGroupName = Convert.ToString(Session["UserGroupName"]);

        if (Page.IsPostBack == false)
        {
             UserRights();
             LoadStrings(ci);
             GetLoanEntryDetails();
        }

        objCheckUser.CheckIndividualUser(Convert.ToString(Session["UserGroupName"]));
    }
    #endregion
    #region "GetLoanEntryDetails..............."
    private void GetLoanEntryDetails()
    {
        Hashtable htConveyancePolicy = new Hashtable();
        // The Type value P and the user group name go with the policy id as named parameters. Only
        // the first row of the first table is used for display.
        htConveyancePolicy.Add("@Type", "P");
        htConveyancePolicy.Add("@Policy_Id", getPFESIID);
        htConveyancePolicy.Add("@UserGroupName", gstrUserGroupName);
        dsPFESIPOlicy = objLoanEntry.SelectConveyancePolicyDetails(htConveyancePolicy);

        if (dsPFESIPOlicy != null)
        {
            if (dsPFESIPOlicy.Tables[0].Rows.Count > 0)
            {
                //Select Company Name
                if (Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["CompanyName"]) != null)
                {
                    lblSelectedCompany.Text = Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["CompanyName"]);
                }

                //Select PolicyName
                lblPolicyName.Text = Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["ConPolicyName"]);

                //Select EmployeeCategory
                if (Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["EmployeeCategorys"]) != "")
                {
                    lblEmployeeCategory.Text = Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["EmployeeCategorys"]);
                }
                else
                {
                    lblEmployeeCategory.Text = "All";
                }

                //Select EmployeeType
                if (Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["EmployeeTypes"]) != "")
                {
                    lblEmployeeType.Text = Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["EmployeeTypes"]);
                }
                else
                {
                    lblEmployeeType.Text = "All";
                }

                //Select Gender
                if ((Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["Gender"]) != " ") && (Convert.ToInt32(dsPFESIPOlicy.Tables[0].Rows[0]["Gender"]) == 1))
                {
                    // Gender code 1 gives Male and code 2 gives Female; a single-space value or
                    // any other number falls through to Both.
                    lbl_Gender.Text = "Male";
                }
                else if ((Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["Gender"]) != " ") && (Convert.ToInt32(dsPFESIPOlicy.Tables[0].Rows[0]["Gender"]) == 2))
                {
                    lbl_Gender.Text = "Female";
                }
                else
                {
                    lbl_Gender.Text = "Both";
                }


                //Maximum Amount (txt_MaximumAmount)
                if (Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["LimitAmount"]) != " ")
                {
                    // A LimitAmount of exactly one space writes one space back; any other value,
                    // including an empty one, is copied as it is.
                    txt_MaximumAmount.Text = Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["LimitAmount"]);
                }
                else
                {
                    txt_MaximumAmount.Text = " ";
                }

                // Con_type picks the source column. Exactly Percentage reads conPercentage, and
                // any other value, including empty, reads conAmount; for example, Percentage with
                // conPercentage 10 shows 10.
                string conveyanceType = Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["Con_type"]);
                if (conveyanceType == "Percentage")
                {
                    txt_ConveyanceAllowance.Text = Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["conPercentage"]);
                }
                else
                {
                    txt_ConveyanceAllowance.Text = Convert.ToString(dsPFESIPOlicy.Tables[0].Rows[0]["conAmount"]);
                }
            }
        }
     }
    #endregion
    #region "UserRights.................."

    /// <summary>
    /// Rights for form 26 are read on each first load. No row for the user group sends the user to
    /// MasterLandingPage.aspx; a row whose viewPrv is null or not 1 sends the user to
    /// TA_UI_Master_LoanAddDetails.aspx.
    /// </summary>
    private void UserRights()
    {
        ds_Checkuser = objCheckUser.checkRights(26, Convert.ToInt32(Session["userGroup_Id"]), string.Empty);
        if (ds_Checkuser.Tables[0].Rows.Count > 0)
        {
            if (ds_Checkuser.Tables[0].Rows[0]["viewPrv"] == DBNull.Value || Convert.ToInt32(ds_Checkuser.Tables[0].Rows[0]["viewPrv"]) != 1)
            {
                Response.Redirect("TA_UI_Master_LoanAddDetails.aspx");
            }
            if (ds_Checkuser.Tables[0].Rows[0]["modifyPrv"] != DBNull.Value)
            {
                Convert.ToInt32(ds_Checkuser.Tables[0].Rows[0]["modifyPrv"]);
            }
            if (ds_Checkuser.Tables[0].Rows[0]["deletePrv"] != DBNull.Value)
            {
                Convert.ToInt32(ds_Checkuser.Tables[0].Rows[0]["deletePrv"]);
            }
        }
        else
        {
            Response.Redirect("MasterLandingPage.aspx");
        }
     }
    #endregion
    #region "LoadStrings........"
    private void LoadStrings(CultureInfo ci)
    {
        
        //This is for Header
        lbl_HeaderLeavePolicy.Text = rm.GetString("ConveyanceAllowanceHeader", ci);
        // Each label takes its text from the session language's resource set, using the given key
        // and the thread's current culture.
        lblCompany.Text = rm.GetString("EntranceMaster_Company", ci);
        lbl_PolicyName.Text = rm.GetString("LeavePermissionPolicy_PolicyName", ci);
        lblGender.Text = rm.GetString("EmployeeMaster_Gender", ci);
        lblEmpCategory.Text = rm.GetString("Master_Category", ci);
        lblEmpType.Text = rm.GetString("Master_Type", ci);
     }
    #endregion
    #region "loadcss......."
    private void loadcss()
    {
        
            string sessionActiveLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);

            rm = new System.Resources.ResourceManager(sessionActiveLanguage, Assembly.Load("App_GlobalResources"));

            CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;

            // The Direction resource sets the dir attribute of the page element. The
            // Resources.Resource_AR base name picks the right-to-left stylesheet set, every other
            // language gets the left-to-right files, and fonts.css is shared by both.
            htmlLeavePolicy.Attributes.Add("dir", rm.GetString("Direction", ci));

            if (sessionActiveLanguage == "Resources.Resource_AR")
            {
                stylebootstrap.Href = "../bootstrap/css/bootstrap-rtl.min.css";
                stylefontawesome.Href = "../bootstrap/font-awesome/css/font-awesome-rtl.css";
                styleAdminLTE.Href = "../dist/css/AdminLTE.min-rtl.css";

                stylecustom.Href = "../dist/css/custom-rtl.css";
                stylefonts.Href = "../dist/css/fonts.css";
            }
            else
            {
                stylebootstrap.Href = "../bootstrap/css/bootstrap.min.css";
                stylefontawesome.Href = "../bootstrap/font-awesome/css/font-awesome.css";
                styleAdminLTE.Href = "../dist/css/AdminLTE.min.css";

                stylecustom.Href = "../dist/css/custom.css";
                stylefonts.Href = "../dist/css/fonts.css";
            }
    }
    #endregion
}
