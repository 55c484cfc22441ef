public partial class Masters_TA_UI_Contractor_EmployeeModify
{
    protected global::System.Web.UI.WebControls.Panel pnlError;
    protected global::System.Web.UI.WebControls.Label lblError;
    protected global::System.Web.UI.WebControls.Panel pnlSuccess;
    protected global::System.Web.UI.WebControls.Label lblSuccess;
    protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
    protected global::System.Web.UI.WebControls.Panel pnlForm;
    protected global::System.Web.UI.WebControls.HiddenField hdnEmployeeId;
    protected global::System.Web.UI.WebControls.TextBox txtEmpCode;
    protected global::System.Web.UI.WebControls.TextBox txtFirstName;
    protected global::System.Web.UI.WebControls.DropDownList ddlDesignation;
    protected global::System.Web.UI.WebControls.TextBox txtDOJ;
    protected global::System.Web.UI.WebControls.TextBox txtPhone;
}
