public partial class Masters_TA_UI_Master_ConveyanceAllowanceView
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl htmlLeavePolicy;
    protected global::System.Web.UI.HtmlControls.HtmlLink stylebootstrap;
    protected global::System.Web.UI.HtmlControls.HtmlLink stylefontawesome;
    protected global::System.Web.UI.HtmlControls.HtmlLink styleAdminLTE;
    protected global::System.Web.UI.HtmlControls.HtmlLink stylecustom;
    protected global::System.Web.UI.HtmlControls.HtmlLink stylefonts;
    protected global::System.Web.UI.WebControls.Label lbl_HeaderLeavePolicy;
    protected global::System.Web.UI.WebControls.Label lblCompany;
    protected global::System.Web.UI.WebControls.Label lblSelectedCompany;
    protected global::System.Web.UI.WebControls.Label lbl_PolicyName;
    protected global::System.Web.UI.WebControls.Label lblPolicyName;
    protected global::System.Web.UI.WebControls.Label lblEmpCategory;
    protected global::System.Web.UI.WebControls.Label lblEmployeeCategory;
    protected global::System.Web.UI.WebControls.Label lblEmpType;
    protected global::System.Web.UI.WebControls.Label lblEmployeeType;
    protected global::System.Web.UI.WebControls.Label lblGender;
    protected global::System.Web.UI.WebControls.Label lbl_Gender;
    protected global::System.Web.UI.WebControls.TextBox txt_MaximumAmount;
    protected global::System.Web.UI.WebControls.TextBox txt_ConveyanceAllowance;
}
