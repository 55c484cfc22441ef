public partial class Reports_TA_UI_Report_ContinuousWorkingDays
{
    protected global::System.Web.UI.WebControls.SiteMapPath site;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden Hidden1;
    protected global::System.Web.UI.WebControls.Label lblDate;
    protected global::System.Web.UI.WebControls.TextBox txtDate;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator reqDate;
    protected global::System.Web.UI.WebControls.RadioButton rb8Days;
    protected global::System.Web.UI.WebControls.RadioButton rb9Days;
    protected global::System.Web.UI.WebControls.RadioButton rb10Days;
    protected global::System.Web.UI.WebControls.RadioButton rbAllDays;
    protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderCWD;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEmployeeDetails;
    protected global::System.Web.UI.WebControls.Label lblEmployeeId;
    protected global::System.Web.UI.WebControls.TextBox txtEmployeeId;
    protected global::System.Web.UI.WebControls.Label lblEmployeeName;
    protected global::System.Web.UI.WebControls.TextBox txtEmployeeName;
    protected global::System.Web.UI.WebControls.LinkButton btn_View;
    protected global::System.Web.UI.WebControls.LinkButton btn_Export;
    protected global::System.Web.UI.WebControls.Panel pnlReport;
    protected global::System.Web.UI.WebControls.Label lblSelectedType;
    protected global::CrystalDecisions.Web.CrystalReportViewer rptViewer;
}
