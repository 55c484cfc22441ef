public partial class Masters_FolderConfiguration
{
    protected global::System.Web.UI.WebControls.SiteMapPath site;
    protected global::System.Web.UI.WebControls.TextBox txtempMaster;
    protected global::System.Web.UI.WebControls.TextBox txtApprovedAttendance;
    protected global::System.Web.UI.WebControls.TextBox txtApprovedAbsence;
    protected global::System.Web.UI.WebControls.TextBox txtAttendancedata;
    protected global::System.Web.UI.WebControls.Button btn_Save;
}
