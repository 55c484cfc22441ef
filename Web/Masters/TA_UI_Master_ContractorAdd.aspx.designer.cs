public partial class Masters_TA_UI_Master_ContractorAdd
{
    protected global::System.Web.UI.WebControls.Label lblBreadcrumb;
    protected global::System.Web.UI.WebControls.Label lblPageTitle;
    protected global::System.Web.UI.WebControls.HiddenField hdnContractorId;
    protected global::System.Web.UI.WebControls.Panel pnlError;
    protected global::System.Web.UI.WebControls.Label lblError;
    protected global::System.Web.UI.WebControls.TextBox txtContractorCode;
    protected global::System.Web.UI.WebControls.TextBox txtContractorName;
    protected global::System.Web.UI.WebControls.TextBox txtContactPerson;
    protected global::System.Web.UI.WebControls.TextBox txtEmailId;
    protected global::System.Web.UI.WebControls.TextBox txtPhoneNumber;
    protected global::System.Web.UI.WebControls.TextBox txtUserName;
    protected global::System.Web.UI.WebControls.TextBox txtPassword;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPassword;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl pwdNote;
    protected global::System.Web.UI.WebControls.DropDownList ddlUserGroup;
    protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
}
