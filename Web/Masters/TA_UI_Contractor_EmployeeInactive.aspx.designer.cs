public partial class Masters_TA_UI_Contractor_EmployeeInactive
{
    protected global::System.Web.UI.WebControls.Panel pnlError;
    protected global::System.Web.UI.WebControls.Label lblError;
    protected global::System.Web.UI.WebControls.Panel pnlSuccess;
    protected global::System.Web.UI.WebControls.Label lblSuccess;
    protected global::System.Web.UI.WebControls.GridView gvEmployees;
}
