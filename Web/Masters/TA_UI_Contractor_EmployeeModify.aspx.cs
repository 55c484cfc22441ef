/*
 * Lets a logged-in contractor pick one of its own employees, view the stored record and save
 * changes to it. Page_Load checks the contractor session on every request, and on the first
 * request it fills the designation list before the employee list. Choosing an employee loads that
 * row by id, rejects it when its contractor id differs from the session's, fills the form and
 * keeps the id in a hidden field. Saving reads that hidden id, parses the joining date, calls
 * UpdateEmployee and then writes an audit entry for the first-name change.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Web.UI;
using Microsoft.Practices.EnterpriseLibrary.Data;

public partial class Masters_TA_UI_Contractor_EmployeeModify : System.Web.UI.Page
{
    /// <summary>
    /// Built from the "DBConnection" configuration entry and used directly for the two stored
    /// procedures; the other reads and writes go through the two event-data objects.
    /// </summary>
    Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");
    ContractorMasterEventData objContractor = new ContractorMasterEventData();
    ContractorEmployeeEventData objEmp = new ContractorEmployeeEventData();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on postbacks too, so a session that has lost its contractor values is redirected
        // before any event handler runs.
        EnforceContractorSession();
        if (!IsPostBack)
        {
            // Designations are bound first so that selecting an employee can match its
            // Designation_Id against items already in the list.
            LoadDesignations();
            LoadEmployeeDropDown();
        }
    }

    private void LoadEmployeeDropDown()
    {
        int contractorId = Convert.ToInt32(Session["ContractorId"]);
        DataSet dsEmp = objContractor.GetEmployeeList(contractorId);
        ddlEmployee.Items.Clear();
        // The placeholder has value "0", which the selection handler treats as "nothing chosen"
        // and returns on.
        ddlEmployee.Items.Add(new System.Web.UI.WebControls.ListItem("-Select Employee-", "0"));
        if (dsEmp != null && dsEmp.Tables.Count > 0)
        {
            foreach (DataRow dr in dsEmp.Tables[0].Rows)
            {
                // Text is the first name followed by the code in square brackets; the value is
                // Employee_Id, which the selection handler parses back to an int.
                ddlEmployee.Items.Add(new System.Web.UI.WebControls.ListItem(
                    dr["Employee_FirstName"] + " [" + dr["Employee_Code_Id"] + "]",
                    Convert.ToString(dr["Employee_Id"])));
            }
        }
    }

    protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
    {
        // All three panels are hidden first, so the placeholder, a failed lookup or a rejected
        // record leaves no earlier form or message on screen.
        pnlForm.Visible = false;
        pnlError.Visible = false;
        pnlSuccess.Visible = false;

        if (ddlEmployee.SelectedValue == "0") return;

        int contractorId = Convert.ToInt32(Session["ContractorId"]);
        int employeeId = Convert.ToInt32(ddlEmployee.SelectedValue);

        DataSet ds = new DataSet();
        try
        {
            // The lookup uses only the employee id; ownership is checked afterwards against the
            // returned row.
            DbCommand dbCmd = DBCon.GetStoredProcCommand("Proc_TA_SelectEmployeeByID", employeeId);
            // A timeout of 0 lets the command wait without limit.
            dbCmd.CommandTimeout = 0;
            ds = DBCon.ExecuteDataSet(dbCmd);
        }
        catch (Exception ex)
        {
            ShowError("Failed to load employee: " + ex.Message);
            return;
        }

        // When no row comes back the form stays hidden and no error is shown.
        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];

            // Security: verify this employee belongs to the logged-in contractor
            if (Convert.ToString(dr["Contractor_Id"]) != contractorId.ToString())
            {
                ShowError("Access denied: Employee does not belong to your contract.");
                return;
            }

            // The save postback takes the employee id from here rather than from the drop-down.
            hdnEmployeeId.Value = employeeId.ToString();
            txtEmpCode.Text = Convert.ToString(dr["Employee_Code_Id"]);
            txtFirstName.Text = Convert.ToString(dr["Employee_FirstName"]);
            txtPhone.Text = Convert.ToString(dr["Phone_Number"]);
            // The name as stored, for the audit log; no date or job title of the employee picked before stays.
            ViewState["OldFirstName"] = txtFirstName.Text;
            txtDOJ.Text = string.Empty;
            ddlDesignation.ClearSelection();

            if (dr["DateOfJoining"] != DBNull.Value)
                txtDOJ.Text = Convert.ToDateTime(dr["DateOfJoining"]).ToString("dd-MM-yyyy");

            // Selecting only when the value exists avoids the exception ListControl throws for an
            // unknown SelectedValue; otherwise no designation stays selected.
            if (ddlDesignation.Items.FindByValue(Convert.ToString(dr["Designation_Id"])) != null)
                ddlDesignation.SelectedValue = Convert.ToString(dr["Designation_Id"]);

            pnlForm.Visible = true;
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        pnlError.Visible = false;
        pnlSuccess.Visible = false;

        int contractorId = Convert.ToInt32(Session["ContractorId"]);
        int employeeId = Convert.ToInt32(hdnEmployeeId.Value);

        DateTime doj = DateTime.MinValue;
        // An empty box saves the current time; a filled one must be two-digit day, two-digit month
        // and four-digit year joined by hyphens, so a single-digit day without a leading zero is
        // rejected and nothing is saved.
        if (!string.IsNullOrWhiteSpace(txtDOJ.Text))
        {
            if (!DateTime.TryParseExact(txtDOJ.Text.Trim(), "dd-MM-yyyy",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out doj))
            {
                ShowError("Invalid Date of Joining. Use dd-MM-yyyy format.");
                return;
            }
        }
        else
        {
            doj = DateTime.Now;
        }

        try
        {
            objEmp.UpdateEmployee(contractorId, employeeId,
                txtFirstName.Text.Trim(),
                Convert.ToInt32(ddlDesignation.SelectedValue),
                txtPhone.Text.Trim(),
                string.Empty,
                doj,
                contractorId);

            // The audit entry is written only after UpdateEmployee returns, with the stored name
            // as the old value, the trimmed new name and the caller's host address.
            objContractor.SaveAuditLog(contractorId, employeeId, "MODIFY", "Employee_FirstName", Convert.ToString(ViewState["OldFirstName"]),
                txtFirstName.Text.Trim(), Request.UserHostAddress);
            // Refreshing the old value means a second save on the same page logs the name just
            // saved, not the one first loaded.
            ViewState["OldFirstName"] = txtFirstName.Text.Trim();

            pnlSuccess.Visible = true;
            lblSuccess.Text = "Employee updated successfully.";
        }
        catch (Exception ex)
        {
            ShowError("Update failed: " + ex.Message);
        }
    }

    private void LoadDesignations()
    {
        DataSet dsDesig = new DataSet();
        try
        {
            // A failure here is shown as an error, but the list is still cleared below and left
            // empty.
            DbCommand dbCmd = DBCon.GetStoredProcCommand("Proc_TA_SelectDesignation", 0, "All", 0, 0);
            dbCmd.CommandTimeout = 0;
            dsDesig = DBCon.ExecuteDataSet(dbCmd);
        }
        catch (Exception ex)
        {
            ShowError("Failed to load designations: " + ex.Message);
        }

        ddlDesignation.Items.Clear();
        if (dsDesig != null && dsDesig.Tables.Count > 0)
        {
            // Items show TitleName and carry Designation_Id, which the selection handler matches
            // and the save handler converts to an int.
            ddlDesignation.DataSource = dsDesig.Tables[0];
            ddlDesignation.DataTextField = "TitleName";
            ddlDesignation.DataValueField = "Designation_Id";
            ddlDesignation.DataBind();
        }
    }

    private void ShowError(string message)
    {
        pnlError.Visible = true;
        lblError.Text = message;
    }

    private void EnforceContractorSession()
    {
        // Any of the three checks failing clears the whole session; Redirect with true ends the
        // response, so no handler on this page runs afterwards.
        if (Session["UserType"] == null || Session["UserType"].ToString() != "Contractor" || Session["ContractorId"] == null)
        {
            Session.Clear();
            Response.Redirect("../Index.aspx", true);
        }
    }
}
