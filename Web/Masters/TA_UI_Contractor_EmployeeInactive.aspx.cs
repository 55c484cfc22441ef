/*
 * Lets a signed-in contractor mark its own employees inactive. Every request first checks the
 * session and redirects anyone who is not a contractor with a contractor id. The first load binds
 * a grid of that contractor's employees whose InActive_Status is 0 or null. The SetInactive row
 * command updates the employee, writes an audit record of the status change from "0" to "1" with
 * the client address, shows a message and reloads the grid, so the employee drops out of the list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Masters_TA_UI_Contractor_EmployeeInactive : System.Web.UI.Page
{
    private ContractorMasterEventData objContractor = new ContractorMasterEventData();
    private ContractorEmployeeEventData objEmp = new ContractorEmployeeEventData();

    protected void Page_Load(object sender, EventArgs e)
    {
        // This runs before any postback event, and the redirect ends the request, so row commands
        // never run without a contractor session.
        EnforceContractorSession();
        if (!IsPostBack)
        {
            LoadEmployeeList();
        }
    }

    /// <summary>
    /// Load active employees for this contractor only.
    /// </summary>
    private void LoadEmployeeList()
    {
        // The session value is known to be present, because EnforceContractorSession has already
        // run.
        int contractorId = Convert.ToInt32(Session["ContractorId"]);
        DataSet ds = objContractor.GetEmployeeList(contractorId);

        if (ds != null && ds.Tables.Count > 0)
        {
            // The filter works on the table's default view, so the dataset keeps every row and
            // only the grid sees the filtered ones.
            DataView dv = ds.Tables[0].DefaultView;
            // Show only non-inactive employees
            dv.RowFilter = "InActive_Status = 0 OR InActive_Status IS NULL";
            gvEmployees.DataSource = dv;
            gvEmployees.DataBind();
        }
    }

    protected void gvEmployees_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        pnlError.Visible = false;
        pnlSuccess.Visible = false;

        if (e.CommandName == "SetInactive")
        {
            // CommandArgument is "EmpId|EmpName"
            string[] args = e.CommandArgument.ToString().Split('|');
            // This conversion sits outside the try block, so a bad id is not caught by the handler
            // below.
            int empId = Convert.ToInt32(args[0]);
            // The name is optional; with no "|" in the argument it stays empty.
            string empName = args.Length > 1 ? args[1] : string.Empty;
            int contractorId = Convert.ToInt32(Session["ContractorId"]);

            try
            {
                objEmp.SetEmployeeInactive(contractorId, empId, contractorId);

                // Audit log
                objContractor.SaveAuditLog(
                    contractorId,
                    empId,
                    "INACTIVE",
                    "InActive_Status",
                    "0",
                    "1",
                    Request.UserHostAddress);

                pnlSuccess.Visible = true;
                // The name is HTML-encoded because it comes from the posted command argument and
                // goes into label text.
                lblSuccess.Text = "Employee [" + HttpUtility.HtmlEncode(empName) + "] has been deactivated.";

                // Refresh grid
                LoadEmployeeList();
            }
            catch (Exception ex)
            {
                pnlError.Visible = true;
                // On failure the grid is not reloaded, so it still shows the last bound list.
                lblError.Text = "Failed to inactivate: " + ex.Message;
            }
        }
    }

    private void EnforceContractorSession()
    {
        if (Session["UserType"] == null || Session["UserType"].ToString() != "Contractor" || Session["ContractorId"] == null)
        {
            Session.Clear();
            // Passing true ends the response, so the caller's remaining code does not run.
            Response.Redirect("../Index.aspx", true);
        }
    }
}
