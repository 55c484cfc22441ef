<%@ Page Language="C#" AutoEventWireup="true" Inherits="Reports_ReportViewer" %>
<%@ Register Assembly="CrystalDecisions.CrystalReports.Engine" Namespace="CrystalDecisions.Web" TagPrefix="CR" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <CR:CrystalReportViewer ID="rptViewer" runat="server" />
    </form>
</body>
</html>
