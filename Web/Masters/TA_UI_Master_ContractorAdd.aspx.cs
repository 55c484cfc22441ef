/*
 * Runs a form that adds or edits one contractor record through stored procedures. On the first
 * GET, Page_Load fills the user-group dropdown. If the query string has a nonzero ContractorId, it
 * also stores that id in a hidden field and fills the form from the database; otherwise it shows
 * the password note. On postback, btnSave_Click reads the hidden id to choose insert or update and
 * hashes any typed password with ComputeSHA256. On success it redirects to the list page with a
 * message. Each failure path ends in ShowError, which shows the error panel with text.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Masters_TA_UI_Master_ContractorAdd : Base.BasePage
{
    private bool _isEdit = false;
    /// <summary>
    /// Opened from the "DBConnection" configuration entry; each page instance has one handle,
    /// shared by the loads and the save.
    /// </summary>
    Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);

        // Fields are filled only on the first request; on postback the controls keep the user's
        // edits through view state, so btnSave_Click sees those instead of database values.
        if (!IsPostBack)
        {
            LoadUserGroups();

            // A missing ContractorId or the text "0" selects add mode; any other value must be
            // numeric, or Convert.ToInt32 throws.
            if (Request.QueryString["ContractorId"] != null &&
                Request.QueryString["ContractorId"] != "0")
            {
                // ===== EDIT MODE =====
                _isEdit = true;
                // The hidden field carries the id across the postback; btnSave_Click treats any
                // value above zero as an update.
                hdnContractorId.Value = Request.QueryString["ContractorId"];
                lblPageTitle.Text = "Edit Contractor";
                lblBreadcrumb.Text = "Edit";
                rfvPassword.Enabled = false;
                // Groups are loaded first so that the stored UserGroup_Id can be selected in
                // ddlUserGroup.
                LoadContractorForEdit(Convert.ToInt32(Request.QueryString["ContractorId"]));
            }
            else
            {
                // ===== ADD MODE =====
                rfvPassword.Enabled = false;
                pwdNote.Visible = true;
            }
        }
    }

    private void LoadUserGroups()
    {
        DataSet ds = new DataSet();
        try
        {
            // With ADO.NET, a CommandTimeout of 0 means the command waits without a time limit.
            DbCommand cmd = DBCon.GetStoredProcCommand("sp_MIRALOR_GetUserGroups");
            cmd.CommandTimeout = 0;
            ds = DBCon.ExecuteDataSet(cmd);
        }
        catch (Exception ex)
        {
            ShowError("Failed to load User Groups: " + ex.Message);
            // Returning here leaves the dropdown without even the "-Select-" item.
            return;
        }

        ddlUserGroup.Items.Clear();
        // The "0" placeholder reaches the save as group id 0 when the user picks nothing.
        ddlUserGroup.Items.Add(new ListItem("-Select-", "0"));

        if (ds != null && ds.Tables.Count > 0)
        {
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                ddlUserGroup.Items.Add(new ListItem(
                    Convert.ToString(dr["groupName"]),
                    Convert.ToString(dr["groupId"])));
            }
        }
    }

    private void LoadContractorForEdit(int contractorId)
    {
        DataSet ds = new DataSet();
        try
        {
            // This Enterprise Library overload finds the procedure's parameters and assigns the
            // given values in order, so the id goes to the first parameter.
            DbCommand cmd = DBCon.GetStoredProcCommand(
                "sp_MIRALOR_Contractor_GetById", contractorId);
            cmd.CommandTimeout = 0;
            ds = DBCon.ExecuteDataSet(cmd);
        }
        catch (Exception ex)
        {
            ShowError("Failed to load contractor: " + ex.Message);
            return;
        }

        // When no row comes back, the form stays empty while the hidden id still marks the save as
        // an update.
        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];

            txtContractorCode.Text = Convert.ToString(dr["Contractor_Code"]);
            txtContractorName.Text = Convert.ToString(dr["Contractor_Name"]);
            txtContactPerson.Text = Convert.ToString(dr["ContactPerson"]);
            txtEmailId.Text = Convert.ToString(dr["EmailId"]);
            txtPhoneNumber.Text = Convert.ToString(dr["Phone_Number"]);
            txtUserName.Text = Convert.ToString(dr["UserName"]);

            // A null or false Employee_Status selects "0" and true selects "1". For example, a bit
            // value of 1 becomes "1", which must match a ddlStatus item.
            ddlStatus.SelectedValue = Convert.ToString(
                dr["Employee_Status"] != DBNull.Value && Convert.ToBoolean(dr["Employee_Status"]) ? "1" : "0");

            // A null group leaves the "-Select-" item selected.
            if (dr["UserGroup_Id"] != DBNull.Value)
            {
                ddlUserGroup.SelectedValue = Convert.ToString(dr["UserGroup_Id"]);
            }
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        pnlError.Visible = false;

        // The id written in edit mode on first load decides the branch; an id of zero or less
        // means insert.
        int contractorId = Convert.ToInt32(hdnContractorId.Value);
        bool isUpdate = (contractorId > 0);
        string passwordHash = string.Empty;

        // Hash only when a new password is provided
        if (!string.IsNullOrWhiteSpace(txtPassword.Text))
            passwordHash = ComputeSHA256(txtPassword.Text);

        try
        {
            DbCommand cmd;

            // An insert needs a password because there is no earlier hash to keep.
            if (!isUpdate)
            {
                // INSERT
                if (string.IsNullOrWhiteSpace(passwordHash))
                {
                    ShowError("Enter the password.");
                    return;
                }

                // Values bind to the procedure parameters by position, so their order must follow
                // the procedure's parameter list. The contractor code is sent only here, so the
                // update call never changes it.
                cmd = DBCon.GetStoredProcCommand(
                    "sp_MIRALOR_Contractor_Insert",
                    txtContractorCode.Text.Trim(),
                    txtContractorName.Text.Trim(),
                    txtContactPerson.Text.Trim(),
                    txtEmailId.Text.Trim(),
                    txtPhoneNumber.Text.Trim(),
                    txtUserName.Text.Trim(),
                    passwordHash,
                    Convert.ToInt32(ddlStatus.SelectedValue),
                    Convert.ToInt32(ddlUserGroup.SelectedValue),
                    Session["UserId"] != null ? Convert.ToInt32(Session["UserId"]) : 0
                );
            }
            else
            {
                // UPDATE
                cmd = DBCon.GetStoredProcCommand(
                    "sp_MIRALOR_Contractor_Update",
                    contractorId,
                    txtContractorName.Text.Trim(),
                    txtContactPerson.Text.Trim(),
                    txtEmailId.Text.Trim(),
                    txtPhoneNumber.Text.Trim(),
                    txtUserName.Text.Trim(),
                    string.IsNullOrWhiteSpace(passwordHash) ? (object)DBNull.Value : passwordHash,
                    Convert.ToInt32(ddlStatus.SelectedValue),
                    Convert.ToInt32(ddlUserGroup.SelectedValue),
                    Session["UserId"] != null ? Convert.ToInt32(Session["UserId"]) : 0
                );
            }

            cmd.CommandTimeout = 0;
            DBCon.ExecuteNonQuery(cmd);

            string msg = isUpdate ? "Contractor updated successfully." : "Contractor added successfully.";
            // Passing false stops Redirect from ending the thread. Ending it here would raise
            // ThreadAbortException inside the try, where the catch would show "Save failed".
            Response.Redirect("TA_UI_Master_ContractorList.aspx?msg=" + Server.UrlEncode(msg), false);
        }
        catch (Exception ex)
        {
            // Only exception messages that contain "Duplicate" reach the user word for word; every
            // other failure shows the generic text.
            ShowError(ex.Message.Contains("Duplicate") ? ex.Message : "Save failed. Please try again.");
        }
    }

    private void ShowError(string message)
    {
        pnlError.Visible = true;
        lblError.Text = message;
    }

    /// <summary>
    /// Hashes the UTF-8 bytes with SHA-256 and writes each byte as two lowercase hex digits. The
    /// result is always 64 characters; for example, the byte 0x0A becomes "0a".
    /// </summary>
    internal static string ComputeSHA256(string input)
    {
        using (SHA256 sha256 = SHA256.Create())
        {
            byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
