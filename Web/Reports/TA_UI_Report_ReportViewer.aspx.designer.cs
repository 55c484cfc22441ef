public partial class Reports_ReportViewer
{
    protected global::CrystalDecisions.Web.CrystalReportViewer rptViewer;
}
