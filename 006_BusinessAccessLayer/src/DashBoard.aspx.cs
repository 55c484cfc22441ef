using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Data.SqlClient;
using System.Globalization;
using System.Resources;
using System.Threading;
using DevExpress.XtraCharts;
using DevExpress.XtraCharts.Web;

public partial class DashBoard : Base.BasePage
{
    ResourceManager rm;
    CultureInfo ci;
    

    int intIndividualUser, payrollConfig;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }


    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        string svalue = Convert.ToString(Session["Session_ActiveLanguage"]);
        rm = new ResourceManager(svalue, System.Reflection.Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;
        
        
        if (!Page.IsPostBack)
        {

            CheckDemoVersion();
            News.Visible = false;
            this.ViewState["Board"] = "Bootstrap";
            // Ensures the key exists, so later reads of the dashboard type get an empty string
            // rather than null.
            if (Session["SessionDashboardType"] == null) { Session.Add("SessionDashboardType", ""); }
            Session["isDashBoard"] = "No";

            objCommon.menu("Dashboard", "179");
            LoadStrings(ci);

            string strValidation;
            strValidation = "";
            strValidation += "<script language='javascript'>";
            strValidation = strValidation + "MaxLengthh('" + rm.GetString("Alert_MaximumLengthis", ci) + "');";
            strValidation = strValidation + "SetAlertMessages('" + rm.GetString("Alert_EnterDate", ci) + "','" + rm.GetString("Alert_EnterToDate", ci) + "','" + rm.GetString("Alert_Selectshiftdate", ci) + "');";
            strValidation = strValidation + "SetAlertCheckDate('" + rm.GetString("Alert_Validmonthdatefourdigit", ci) + "','" + rm.GetString("Alert_Validdatemonthfourdigit", ci) + "','" + rm.GetString("Alert_Invalidyearentry", ci) + "','" + rm.GetString("Alert_Invalidmonthentry", ci) + "','" + rm.GetString("Alert_Invaliddateentry", ci) + "','" + rm.GetString("Alert_IncorrectdateformatDDMONYYYY", ci) + "','" + rm.GetString("Alert_Entertime", ci) + "','" + rm.GetString("Alert_Invalidvalueforhours", ci) + "','" + rm.GetString("Alert_Invalidvalueforminites", ci) + "','" + rm.GetString("Alert_Invalidtimeformat1", ci) + "','" + rm.GetString("Alert_PleaseentervalidDateandTime", ci) + "','" + rm.GetString("Alert_ValiddatemonthMMDDYYHHMM", ci) + "','" + rm.GetString("Alert_ValiddatemonthMMDDYYHHMMTT", ci) + "','" + rm.GetString("Alert_PleaseentervalidDateandTime", ci) + "','" + rm.GetString("Alert_Invalidvalueforhours", ci) + "','" + rm.GetString("Alert_Invalidvalueforminites", ci) + "');";
            strValidation = strValidation + "</script>";
            Page.RegisterStartupScript("SetAlertMessages", strValidation);
        }

        // Runs on every request, including postbacks, so the license flag and the dashboard load
        // are never taken from ViewState.
        payrollConfig = objCommon.CheckPageExistsInLicense(185);
        LoadDash();
        exportData.Attributes.Add("src", "");
        if (Session["Session_ActiveLanguage"] == null)
        {
            // Response.Redirect ends the request here, so nothing below runs without an active
            // language. The resource manager built at the top of Page_Load has already been
            // created by this point.
            Response.Redirect("Index.aspx");
        }
        if (Session["SanctionUrl"] != null)
        {
            Response.Redirect(Session["SanctionUrl"].ToString());
        }
        if (Session["Session_ActiveLanguage"] != null)
        {
            svalue = Convert.ToString(Session["Session_ActiveLanguage"]);
            rm = new ResourceManager(svalue, System.Reflection.Assembly.Load("App_GlobalResources"));
            ci = Thread.CurrentThread.CurrentCulture;

            userRightsEventData objrights = new userRightsEventData();
            DataSet dsRights = new DataSet();

            dsRights = objrights.SelectLevelRights(Convert.ToInt32(Session["userGroup_Id"]));

            // Reset to "0" before the lookup, so a value left from an earlier request never
            // survives. "0" also stays when there is no rights row or LevelId is null.
            Session["LevelRights"] = "0";

            if (dsRights != null && dsRights.Tables.Count > 0 && dsRights.Tables[0].Rows.Count > 0 && dsRights.Tables[0].Rows[0]["LevelId"] != DBNull.Value)
            {
                string strlevel = Convert.ToString(dsRights.Tables[0].Rows[0]["LevelId"]);

                Session["LevelRights"] = strlevel;
                hdnlevelValue.Value = strlevel;
            }


            GenerateMenu();
            CheckMandatoryPage();

        }
        // Hands the input date format to client script through the hidden field.
        Hidden1.Value = Convert.ToString(Session["IDateFormat"]);
        if (!Page.IsPostBack)
        {
            cls_master_levels objLvelsAuthDtls = new cls_master_levels();
            DataSet dsLevels = new DataSet();
            if (Session["UserGroupName"] != null)
            {
                // Relies on Session["LevelRights"] set just above, so the rights lookup must run
                // first. Without a group name, an empty DataSet is still stored in OrgLevels.
                dsLevels = objLvelsAuthDtls.getOrgLevelUpdated(0, Convert.ToString(Session["LevelRights"]), 0, Convert.ToString(Session["UserGroupName"]));
            }
            Session["OrgLevels"] = dsLevels;

            if (txtFrom.Text == "")
            {
                // Round-tripping through ToShortDateString drops the time, leaving midnight today.
                // MDateFormat must be in session, or ToString on null throws.
                txtFrom.Text = Convert.ToDateTime(System.DateTime.Now.ToShortDateString()).ToString(Session["MDateFormat"].ToString());
                Session["txtFromDate"] = txtFrom.Text;
                txtTo.Text = Convert.ToDateTime(System.DateTime.Now.ToShortDateString()).ToString(Session["MDateFormat"].ToString());
                lbldisplayShiftDate.Text = txtFrom.Text;
            }
            fillShift();
            if (Request.QueryString["Shift"] != null)
            {
                SelectedShift = Convert.ToString(Request.QueryString["Shift"]);
            }

            if (Request.QueryString["From_Date"] != null)
            {
                From_Date = Convert.ToString(Request.QueryString["From_Date"]);
            }
        }
        // Runs on postbacks too, so a From_Date always forces both date boxes to that same day,
        // replacing whatever the user typed.
        if (From_Date != string.Empty)
        {
            txtFrom.Text = Convert.ToDateTime(From_Date).ToString(Convert.ToString(Session["MDateFormat"]));
            txtTo.Text = Convert.ToDateTime(From_Date).ToString(Convert.ToString(Session["MDateFormat"]));
        }

        if (Request.QueryString["LevelId"] != null)
        {
            LevelId = Convert.ToString(Request.QueryString["LevelId"]);
        }

        // A shift picked in the drop-down, other than the first item, takes precedence over the
        // Shift query value.
        if ((ddlShift.SelectedIndex > 0))
        {
            SelectedShift = ddlShift.SelectedItem.Value;
        }
        if (SelectedShift != string.Empty)
        {
            ddlShift.SelectedItem.Value = SelectedShift;
        }

        if (!Page.IsPostBack)
        {
            if (Convert.ToString(Session["IsDashboardEnable"]) == "Yes")
            {
                trFiller.Visible = true;
                trFilterShowHide.Visible = true;
                trDashboard.Visible = true;
                trLanding.Visible = false;
            }
            else
            {
                lblDemo.Visible = true;
                trDashboard.Visible = false;
                trFiller.Visible = false;
                trFilterShowHide.Visible = false;
                trLanding.Visible = true;
            }

            LoadDashBoardDetails();
        }

        // An empty ViewState entry means first load, so the individual-user check reaches the data
        // layer once per page and is reused on postbacks.
        if (Convert.ToString(this.ViewState["Dash_IndividualUser"]) == "")
        {
            intIndividualUser = objCheckUser.CheckIndividualUser(Convert.ToString(Session["UserGroupName"]));
            this.ViewState["Dash_IndividualUser"] = intIndividualUser;
        }
        else
        {
            intIndividualUser = Convert.ToInt32(this.ViewState["Dash_IndividualUser"]);
        }

        // A result of 1 or more marks an individual user, who gets neither the organisation filter
        // nor the unallocated-shift link.
        OrgFilter.Visible = (intIndividualUser >= 1) ? false : true;
        lnkbtnshiftNotAllocation.Visible = (intIndividualUser >= 1) ? false : true;
      
        if (Convert.ToString(Session["LateEmailSave"]) != string.Empty)
        {
            if (Convert.ToString(Session["LateEmailSaves"]) != string.Empty)
            {
                string strAlert;
                strAlert = "<script language='javascript'>";
                strAlert += "alert('Reason Save successfully');";
                strAlert += "</script>";
                // Both alerts register under the key "Alert", and a repeated key is ignored, so at
                // most one alert is emitted.
                Page.RegisterStartupScript("Alert", strAlert);
            }
            string strAlert1;
            strAlert1 = "<script language='javascript'>";
            strAlert1 += "alert('Reason Save successfully');";
            strAlert1 += "</script>";
            Page.RegisterStartupScript("Alert", strAlert1);
        }
        UTCDatetimeProjectLoad();
        Session["UserImageURL"] = "LoginImage/defaultPhoto.png";        
    }
    private void UTCDatetimeProjectLoad()
    {
            string EmployeeID = Convert.ToString(Session["EmployeeId"]);

            org_levelsEventData objEvents = new org_levelsEventData();
            DataSet dsEmpLevel = new DataSet();
            // The default name applies only to these two ids and is replaced when a time-zone row
            // exists below.
            if ((EmployeeID == "1") || (EmployeeID == "admin"))
            {
                Session["TimeZoneName"] = "India";
            }
            dsEmpLevel = objEvents.GetUTCTimeZoneEmployeeCheck(EmployeeID);
            // Assumes the call always returns at least one table. Zero rows falls back to server
            // time.
            int dsRowCount = dsEmpLevel.Tables[0].Rows.Count;
            if (dsRowCount != 0)
            {
                Session["TimezoneId"] = dsEmpLevel.Tables[0].Rows[0]["TimezoneId"].ToString();
                Session["TimeZoneName"] = dsEmpLevel.Tables[0].Rows[0]["TimeZoneName"].ToString();
                Session["TimeZoneDesc"] = dsEmpLevel.Tables[0].Rows[0]["TimeZoneDesc"].ToString();
                Session["HoursToBeAdded"] = dsEmpLevel.Tables[0].Rows[0]["HoursToBeAdded"].ToString();
                Session["MinToBeAdded"] = dsEmpLevel.Tables[0].Rows[0]["MinToBeAdded"].ToString();

                DateTime currentCountryDatetime = new DateTime();
                int hoursToBeAdded = Convert.ToInt32(dsEmpLevel.Tables[0].Rows[0]["HoursToBeAdded"]);
                int minToBeAdded = Convert.ToInt32(dsEmpLevel.Tables[0].Rows[0]["MinToBeAdded"]);

                currentCountryDatetime = objCommon.TimezoneGetDateTime(hoursToBeAdded, minToBeAdded);
                Session["CurrentCountryDatetime"] = currentCountryDatetime.ToString(Convert.ToString(Session["MDateFormat"]) + " HH:mm:ss tt");              
            }
            else
            {
                // Without an employee time zone, server local time is used in the same format.
                Session["CurrentCountryDatetime"] = DateTime.Now.ToString(Convert.ToString(Session["MDateFormat"]) + " HH:mm:ss tt");
            }
    }
}
