/*
 * Lets a signed-in contractor add an employee under its own id. Every request first passes
 * EnforceContractorSession, which clears the session and redirects unless the user is a contractor
 * with a ContractorId; the first request then fills the designation list. On save, the joining
 * date is parsed, the employee is added under the session's ContractorId, an ADD audit row is
 * written with the new id and the client address, and the form is cleared. Failures are shown in
 * the error panel.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Microsoft.Practices.EnterpriseLibrary.Data;

public partial class Masters_TA_UI_Contractor_EmployeeAdd : System.Web.UI.Page
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");
    private ContractorEmployeeEventData objEmp = new ContractorEmployeeEventData();
    private ContractorMasterEventData objAudit = new ContractorMasterEventData();

    protected void Page_Load(object sender, EventArgs e)
    {
        EnforceContractorSession();

        if (!IsPostBack)
        {
            LoadDesignations();
        }
    }

    /// <summary>
    /// If the stored procedure call fails, the error is shown and ds stays an empty DataSet, so the
    /// list keeps only the first placeholder. After a successful bind, the placeholder is inserted
    /// again at index 0, because binding replaces the items added before it unless the control is
    /// set to append them.
    /// </summary>
    private void LoadDesignations()
    {
        DataSet ds = new DataSet();
        try
        {
            DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectDesignation",
                    new object[] { 0, "All", 0, 0 });
            cmd.CommandTimeout = 0;
            ds = DBCon.ExecuteDataSet(cmd);
        }
        catch (Exception ex)
        {
            ShowError("Failed to load designations: " + ex.Message);
        }

        ddlDesignation.Items.Clear();
        ddlDesignation.Items.Add(new System.Web.UI.WebControls.ListItem("-Select-", "0"));
        if (ds != null && ds.Tables.Count > 0)
        {
            ddlDesignation.DataSource = ds.Tables[0];
            ddlDesignation.DataTextField = "TitleName";
            ddlDesignation.DataValueField = "Designation_Id";
            ddlDesignation.DataBind();
            ddlDesignation.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select-", "0"));
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        pnlError.Visible = false;
        pnlSuccess.Visible = false;

        int contractorId = Convert.ToInt32(Session["ContractorId"]);

        DateTime doj;
        // Only the exact dd-MM-yyyy form is accepted; a day or month written without its leading
        // zero, or a year-first date, fails here and nothing is saved.
        if (!DateTime.TryParseExact(txtDOJ.Text.Trim(), "dd-MM-yyyy", CultureInfo.InvariantCulture,
                                    DateTimeStyles.None, out doj))
        {
            ShowError("Invalid Date of Joining. Use dd-MM-yyyy format.");
            return;
        }

        try
        {
            // contractorId is passed both as the owner and again in the last position. The
            // result's first row must carry a NewEmployeeId column for the audit step.
            DataSet ds = objEmp.AddEmployee(
                contractorId,
                txtEmpCode.Text.Trim(),
                txtFirstName.Text.Trim(),
                Convert.ToInt32(ddlDesignation.SelectedValue),
                doj,
                txtPhone.Text.Trim(),
                contractorId);

            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                int newEmpId = Convert.ToInt32(ds.Tables[0].Rows[0]["NewEmployeeId"]);

                objAudit.SaveAuditLog(
                    contractorId, newEmpId, "ADD", null, null,
                    txtFirstName.Text.Trim(), Request.UserHostAddress);

                ClearForm();
                pnlSuccess.Visible = true;
                lblSuccess.Text = "Employee added successfully.";
            }
        }
        catch (Exception ex)
        {
            // A failure in either the insert or the audit write ends up here. A message containing
            // Duplicate is shown as it is; any other message is replaced by a generic text.
            ShowError(ex.Message.Contains("Duplicate")
                      ? ex.Message
                      : "Failed to add employee. Please try again.");
        }
    }

    private void ClearForm()
    {
        txtEmpCode.Text     = string.Empty;
        txtFirstName.Text   = string.Empty;
        txtDOJ.Text         = string.Empty;
        txtPhone.Text       = string.Empty;
        ddlDesignation.SelectedIndex = 0;
    }

    private void ShowError(string message)
    {
        pnlError.Visible = true;
        lblError.Text    = message;
    }

    private void EnforceContractorSession()
    {
        // Passing true to Redirect ends the response, so nothing after this call runs for a
        // rejected session.
        if (Session["UserType"] == null ||
            Session["UserType"].ToString() != "Contractor" ||
            Session["ContractorId"] == null)
        {
            Session.Clear();
            Response.Redirect("../Index.aspx", true);
        }
    }
}
