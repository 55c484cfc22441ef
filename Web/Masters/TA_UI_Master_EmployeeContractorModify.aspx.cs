/*
 * Edits one contractor, chosen by the Id query value, along with its login account. The first
 * request fills the text boxes from GetContractorEditDetails and binds the country, state and city
 * lists in cascade so that each saved choice can be selected. It then reads the login row by
 * contractor code and keeps that row's id in view state. On postback, Page_Load copies the three
 * place lists into fields that the save and list-change handlers read. Saving updates the
 * contractor record first, then inserts or updates the login through stored procedures, hashing
 * any typed password with SHA-256.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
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

public partial class Masters_TA_UI_Master_EmployeeContractorModify : Base.BasePage
{
    Cls_CheckUser objCheckUser = new Cls_CheckUser();
    DataSet ds_Checkuser = new DataSet();
    #region SetToResourceFile
    System.Resources.ResourceManager rm;
    System.Globalization.CultureInfo ci;
    #endregion
    string strSetAlert;
    cls_Common objcommon = new cls_Common();
    int EmpId;
    TypeEventData objempType = new TypeEventData();
    EmployeeEventData objEmployee = new EmployeeEventData();
    /// <summary>
    /// The place ids start at 0 on each request and are set from the lists only on postback or
    /// while loading.
    /// </summary>
    int intCountry;
    int intState;
    int intNativeplace;
    /// <summary>
    /// Record id from the Id query value. btn_add_Click reaches it as this.ContractorID, because a
    /// local string of the same name holds the typed code.
    /// </summary>
    int ContractorID;
    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        // Session["EmpAutoID"] must be set, because ToString on a missing value throws before
        // anything else runs.
        EmpId = Convert.ToInt32(Session["EmpAutoID"].ToString());
        // To Set The Session for Localization .............
        string source_Language = Convert.ToString(Session["Session_ActiveLanguage"]);
        rm = new System.Resources.ResourceManager(source_Language, Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;

        // .................................................
        site.SiteMapProvider = Convert.ToString(Session["SiteMapProvider"]); // To Load the Main Map of the Site
        LoadStrings(ci);      // For Loading Stirngs
        // Runs on every request, postbacks included, so a user without the add right is sent away
        // before any event handler runs.
        UserRights();
        txt_ContractorID.Focus();   // To focus the Cursor
        // Convert.ToInt32 turns a missing Id into 0.
        ContractorID = Convert.ToInt32(Request.QueryString["Id"]);
        if (IsPostBack)
        {
            // The places picked in the lists.
            intCountry = Convert.ToInt32(ddl_Country.SelectedValue);
            intState = Convert.ToInt32(ddl_State.SelectedValue);
            intNativeplace = Convert.ToInt32(ddl_City.SelectedValue);
        }
        if (!IsPostBack)
        {
            // User groups load before LoadContractorLoginCredentials, so the stored group can
            // override the default choice.
            LoadUserGroups();
            DataSet ds = new DataSet();
            string Project_Id = string.Empty;
            // An empty project id is passed, and only the first row of the first table is read.
            ds = objempType.GetContractorEditDetails(ContractorID, Project_Id);
            if (ds.Tables[0].Rows.Count > 0)
            {
                txt_ContractorName.Text = ds.Tables[0].Rows[0]["ContractorName"].ToString();
                txt_ContractorID.Text = ds.Tables[0].Rows[0]["ContractorID"].ToString();
                txt_EmailID.Text = ds.Tables[0].Rows[0]["ContractorEmailID"].ToString();
                txt_Mobileno.Text = ds.Tables[0].Rows[0]["ContractorMobileNumber"].ToString();
                // Countries must be bound before the saved country can be selected. The same holds
                // for states and cities below, which is why each list is filled only after its
                // parent is set.
                fillLookupddl();
                string Country = string.Empty; string State = string.Empty; string City = string.Empty;
                if (ds.Tables[0].Rows[0]["CountryID"] != DBNull.Value && Convert.ToString(ds.Tables[0].Rows[0]["CountryID"]) != "")
                {
                    ddl_Country.SelectedValue = Convert.ToString(ds.Tables[0].Rows[0]["CountryID"]);
                    Country = Convert.ToString(ds.Tables[0].Rows[0]["CountryID"]);
                    // A saved "0" means no place was chosen, so CountryID 0 leaves the state and
                    // city lists unfilled.
                    if (Country != "0")
                    {
                        intCountry = Convert.ToInt32(ddl_Country.SelectedValue);
                        fillStateddl(intCountry);
                        if (ds.Tables[0].Rows[0]["StateID"] != DBNull.Value && Convert.ToString(ds.Tables[0].Rows[0]["StateID"]) != "")
                        {
                            ddl_State.SelectedValue = Convert.ToString(ds.Tables[0].Rows[0]["StateID"]);
                            State = Convert.ToString(ds.Tables[0].Rows[0]["StateID"]);
                            if (State != "0")
                            {
                                intState = Convert.ToInt32(ddl_State.SelectedValue);
                                fillCityddl(intState);
                                if (ds.Tables[0].Rows[0]["CityID"] != DBNull.Value && Convert.ToString(ds.Tables[0].Rows[0]["CityID"]) != "")
                                {
                                    ddl_City.SelectedValue = Convert.ToString(ds.Tables[0].Rows[0]["CityID"]);
                                    City = Convert.ToString(ds.Tables[0].Rows[0]["CityID"]);
                                    if (City != "0")
                                    {
                                        intNativeplace = Convert.ToInt32(ddl_City.SelectedValue);
                                    }
                                }
                            }
                        }
                    }

                }
                if (ds.Tables[0].Rows[0]["District"] != DBNull.Value && Convert.ToString(ds.Tables[0].Rows[0]["District"]) != string.Empty)
                {
                    txt_District.Text = Convert.ToString(ds.Tables[0].Rows[0]["District"]);
                    
                }
                if (ds.Tables[0].Rows[0]["Street1"] != DBNull.Value && Convert.ToString(ds.Tables[0].Rows[0]["Street1"]) != string.Empty)
                {
                    txt_Street1.Text = Convert.ToString(ds.Tables[0].Rows[0]["Street1"]);
                }

                if (ds.Tables[0].Rows[0]["Street2"] != DBNull.Value && Convert.ToString(ds.Tables[0].Rows[0]["Street2"]) != string.Empty)
                {
                    txt_Street2.Text = Convert.ToString(ds.Tables[0].Rows[0]["Street2"]);
                }
                if (ds.Tables[0].Rows[0]["Pincode"] != DBNull.Value && Convert.ToString(ds.Tables[0].Rows[0]["Pincode"]) != string.Empty)
                {
                    txt_Pincode.Text = Convert.ToString(ds.Tables[0].Rows[0]["Pincode"]);
                }
                if (ds.Tables[0].Rows[0]["GSTNumber"] != DBNull.Value && Convert.ToString(ds.Tables[0].Rows[0]["GSTNumber"]) != string.Empty)
                {
                    txt_GSTNumber.Text = Convert.ToString(ds.Tables[0].Rows[0]["GSTNumber"]);
                }
            }
            ds.Dispose();
            // Reads the code just placed in the text box, so it must run after the details are
            // loaded. When no details row exists, the box is empty and the lookup gets an empty
            // code.
            LoadContractorLoginCredentials(txt_ContractorID.Text.Trim());
            strSetAlert += "<script language='javascript'>";
            strSetAlert = strSetAlert + "MaxLengthh('" + rm.GetString("Alert_MaximumLengthis", ci) + "');";
            strSetAlert += "</script>";
            // Registers a client call that passes the localized maximum-length message to the
            // page's MaxLengthh function.
            Page.RegisterStartupScript("MaxLengthh", strSetAlert);
            objcommon.menu("EmployeeMaster", "332");
        }
    }
    protected void btn_Cancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("TA_UI_Master_EmployeeContractorList.aspx");
    }
    private void LoadStrings(System.Globalization.CultureInfo ci)
    {
        lbl_ContractorName.Text = rm.GetString("Contractor_Name", ci);
        lbl_ContractorID.Text = rm.GetString("Contractor_ID", ci);
        lbl_EmailID.Text = rm.GetString("Contractor_Email", ci);
        lbl_Mobileno.Text = rm.GetString("Contractor_Mobileno", ci);
        lbl_IndicatesMandatoryFields.Text = rm.GetString("IndicatesMandatoryFields", ci);
        lbl_HeaderContractor.Text = rm.GetString("Master_contractor", ci);
        
        btn_add.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Save", ci);
        btn_Cancel.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Back", ci);


        lbl_ContactorAddress.Text = rm.GetString("EmployeeMaster_ContactAddress", ci);
    }
 
    private void UserRights()
    {
        ds_Checkuser = objCheckUser.checkRights(332, Convert.ToInt32(Session["userGroup_Id"]), "addPrv");
        if (ds_Checkuser.Tables[0].Rows.Count == 0)
        {
            // Redirect ends the request by default, so no later Page_Load step runs for a user
            // without the right.
            Response.Redirect("MasterLandingPage.aspx");
        }
    }



    protected void btn_add_Click(object sender, EventArgs e)
    {
    // Contractor details
        string ContractorID = txt_ContractorID.Text.Trim();
        string ContractorName = txt_ContractorName.Text.Trim();
        string EmailID = txt_EmailID.Text.Trim();
        string Mobileno = txt_Mobileno.Text.Trim();
        string Address = txt_ContactorAddress.Text.Trim().Replace("'", "''");
        string street1 = txt_Street1.Text;
        string street2 = txt_Street2.Text;
        string District = txt_District.Text;
        string postalCode = txt_Pincode.Text;
        string GSTNumber = txt_GSTNumber.Text;

        // A blank email is allowed, and only a non-empty one must pass IsValidEmail.
        if (!string.IsNullOrEmpty(EmailID) && !IsValidEmail(EmailID))
        {
            Message("Enter valid email.");
            return;
        }

        // this.ContractorID is the record id from the query string, while the local ContractorID
        // is the typed code. This update is saved before any login work, so a later login failure
        // leaves it in place.
        objempType.UpdateContractor(ContractorName, ContractorID, EmailID, Mobileno, street1, street2, intNativeplace, intState, intCountry, District, GSTNumber, postalCode, this.ContractorID);

        // Contractor login credentials
        // New contractor: username falls back to code, and a password must be typed
        // Existing contractor: password only updated when a new password is typed; its contact person
        // and login status (not on this page) are kept
        int ContractorMasterId = 0;
        // A missing or non-numeric view state value leaves 0, which takes the insert path.
        int.TryParse(Convert.ToString(ViewState["ContractorMasterId"]), out ContractorMasterId);
        // Example: a blank user name with the code C017 gives the login name C017.
        string LoginUserName = string.IsNullOrWhiteSpace(txt_UserName.Text) ? ContractorID : txt_UserName.Text.Trim();
        string LoginPassword = txt_Password.Text;
        int LoginUserGroupId = 0;
        // The "-Select-" placeholder parses to 0.
        int.TryParse(ddl_UserGroup.SelectedValue, out LoginUserGroupId);
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database DBELGI = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase("DBConnection");
            if (ContractorMasterId > 0)
            {
                // A blank password sends DBNull in place of a hash.
                object pwdParam = string.IsNullOrWhiteSpace(LoginPassword) ? (object)DBNull.Value : ComputeSHA256(LoginPassword);
                DbCommand loginCmd = DBELGI.GetStoredProcCommand("sp_MIRALOR_Contractor_Update",
                    ContractorMasterId, ContractorName, null, EmailID, Mobileno,
                    LoginUserName, pwdParam, null, LoginUserGroupId, EmpId);
                // A CommandTimeout of 0 lets the command wait with no time limit.
                loginCmd.CommandTimeout = 0;
                DBELGI.ExecuteNonQuery(loginCmd);
            }
            else
            {
                // The contractor is already updated at this point, so the message reports only the
                // login part as failed.
                if (string.IsNullOrWhiteSpace(LoginPassword))
                {
                    Message("Contractor updated but login credentials failed: Enter the password.");
                    return;
                }
                string passwordHash = ComputeSHA256(LoginPassword);
                DbCommand loginCmd = DBELGI.GetStoredProcCommand("sp_MIRALOR_Contractor_Insert",
                    ContractorID, ContractorName, string.Empty, EmailID, Mobileno,
                    LoginUserName, passwordHash, 1, LoginUserGroupId, EmpId);
                loginCmd.CommandTimeout = 0;
                DBELGI.ExecuteNonQuery(loginCmd);
            }
        }
        catch (Exception ex)
        {
            // Any database error ends up here after the contractor update has gone through, and
            // returning skips the success alert.
            Message("Contractor updated but login credentials failed: " + ex.Message);
            return;
        }

        // location.replace swaps the history entry, so Back does not return to this edit page.
        string script = "alert('" + rm.GetString("Alert_ContractorModifysuccessfully", ci) + "');location.replace('TA_UI_Master_EmployeeContractorList.aspx');";
        Page.ClientScript.RegisterStartupScript(GetType(), "alertBox", script, true);        
    }
    protected void ddl_Country_SelectedIndexChanged(object sender, EventArgs e)
    {
        // intCountry was read from the list in Page_Load on this postback, so it already holds the
        // new country. After filling the states, the state handler is called directly to rebuild
        // the cities for whatever state is now selected.
        ddl_State.Items.Clear();
        ddl_State.Items.Add(new ListItem("-Select-", "0"));
        fillStateddl(intCountry);
        ddl_State_SelectedIndexChanged(sender, e);
    }
    protected void ddl_State_SelectedIndexChanged(object sender, EventArgs e)
    {
        ddl_City.Items.Clear();
        ddl_City.Items.Add(new ListItem("-Select-", "0"));
        // Reads the state straight from the list, because the country handler may have just
        // rebound it.
        fillCityddl(Convert.ToInt32(ddl_State.SelectedValue));
    }
    /// <summary>
    /// Binds only when rows exist; otherwise the list keeps its current items. Each item then gets
    /// a title attribute equal to its text, which browsers show as a tooltip for long names.
    /// </summary>
    private void fillLookupddl()
    {
        DataSet ds = new DataSet();
        ds = objEmployee.SelectCountries();
        if (ds != null)
        {
            if (ds.Tables[0].Rows.Count > 0)
            {
                ddl_Country.DataSource = ds;
                ddl_Country.DataTextField = "Title";
                ddl_Country.DataValueField = "ID";
                ddl_Country.DataBind();
            }
            ds.Dispose();
        }
        foreach (ListItem li in ddl_Country.Items)
        {
            li.Attributes.Add("title", li.Text);
        }
    }
    /// <summary>
    /// Same pattern as fillLookupddl, with states selected by country id.
    /// </summary>
    private void fillStateddl(int country)
    {
        DataSet ds = new DataSet();
        ds = objEmployee.SelectStates(country);
        if (ds != null)
        {
            if (ds.Tables[0].Rows.Count > 0)
            {
                ddl_State.DataSource = ds;
                ddl_State.DataTextField = "Title";
                ddl_State.DataValueField = "ID";
                ddl_State.DataBind();
            }
            ds.Dispose();
        }
        foreach (ListItem li in ddl_State.Items)
        {
            li.Attributes.Add("title", li.Text);
        }
    }
    /// <summary>
    /// Same pattern as fillLookupddl, with cities selected by state id.
    /// </summary>
    private void fillCityddl(int state)
    {
        DataSet ds = new DataSet();
        ds = objEmployee.SelectCities(state);
        if (ds != null)
        {
            if (ds.Tables[0].Rows.Count > 0)
            {
                ddl_City.DataSource = ds;
                ddl_City.DataTextField = "Title";
                ddl_City.DataValueField = "ID";
                ddl_City.DataBind();
            }
            ds.Dispose();
        }
        foreach (ListItem li in ddl_City.Items)
        {
            li.Attributes.Add("title", li.Text);
        }
    }

    private bool IsValidEmail(string email)
    {
        var regex = new System.Text.RegularExpressions.Regex(@"^[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,}$");
        return regex.IsMatch(email);
    }

    private void LoadUserGroups()
    {
        // On a database error, the message is shown and the list keeps only the placeholder.
        ddl_UserGroup.Items.Clear();
        ddl_UserGroup.Items.Add(new ListItem("-Select-", "0"));
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database DBELGI = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase("DBConnection");
            DbCommand SelectCmd = DBELGI.GetStoredProcCommand("sp_MIRALOR_GetUserGroups");
            SelectCmd.CommandTimeout = 0;
            DataSet ds = DBELGI.ExecuteDataSet(SelectCmd);
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    ddl_UserGroup.Items.Add(new ListItem(Convert.ToString(dr["groupName"]), Convert.ToString(dr["groupId"])));
                }
            }

            foreach (ListItem li in ddl_UserGroup.Items)
            {
                // Preselects the group named Contractor, ignoring case, and stops at the first
                // match.
                if (li.Text.Equals("Contractor", StringComparison.OrdinalIgnoreCase))
                {
                    li.Selected = true;
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            Message("Failed to load User Groups: " + ex.Message);
        }
    }

    /// <summary>
    /// When a login row exists, its id goes to the hidden field and view state for btn_add_Click,
    /// and the stored user name and group are shown. When none exists, id 0 marks the save as an
    /// insert.
    /// </summary>
    private void LoadContractorLoginCredentials(string contractorCode)
    {
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database DBELGI = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase("DBConnection");
            DbCommand SelectCmd = DBELGI.GetStoredProcCommand("sp_MIRALOR_Contractor_GetByCode", contractorCode);
            SelectCmd.CommandTimeout = 0;
            DataSet ds = DBELGI.ExecuteDataSet(SelectCmd);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                hdnContractorMasterId.Value = Convert.ToString(dr["Contractor_Id"]);
                ViewState["ContractorMasterId"] = hdnContractorMasterId.Value;
                txt_UserName.Text = Convert.ToString(dr["UserName"]);
                if (dr["UserGroup_Id"] != DBNull.Value)
                {
                    // Setting a SelectedValue that is not in the list throws, and the catch turns
                    // that into a message.
                    ddl_UserGroup.SelectedValue = Convert.ToString(dr["UserGroup_Id"]);
                }
            }
            else
            {
                // No existing login row, default username to contractor code
                hdnContractorMasterId.Value = "0";
                ViewState["ContractorMasterId"] = hdnContractorMasterId.Value;
                txt_UserName.Text = contractorCode;
            }
        }
        catch (Exception ex)
        {
            Message("Failed to load login credentials: " + ex.Message);
        }
    }

    /// <summary>
    /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, giving a
    /// 64-character string; for example, byte 10 becomes "0a".
    /// </summary>
    private string ComputeSHA256(string input)
    {
        using (System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create())
        {
            byte[] bytes = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
