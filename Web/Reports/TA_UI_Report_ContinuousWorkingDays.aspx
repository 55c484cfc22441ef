<%@ Page Language="C#" AutoEventWireup="true" Inherits="Reports_TA_UI_Report_ContinuousWorkingDays" %>
<%@ Register Assembly="CrystalDecisions.CrystalReports.Engine" Namespace="CrystalDecisions.Web" TagPrefix="CR" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Continuous Working Days</title>
    <script>
        function SetAlertMessages() { }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SiteMapPath ID="site" runat="server" />
        <input type="hidden" id="Hidden1" runat="server" />
        <p><asp:Label ID="lblDate" runat="server" AssociatedControlID="txtDate" /> *
            <asp:TextBox ID="txtDate" runat="server" MaxLength="10" />
            <asp:RequiredFieldValidator ID="reqDate" runat="server" ControlToValidate="txtDate" Display="Dynamic" ForeColor="Red" />
            <asp:CustomValidator runat="server" ControlToValidate="txtDate" OnServerValidate="ValidateDate" Display="None" /></p>
        <p><asp:RadioButton ID="rb8Days" runat="server" GroupName="Days" Text="8 Days" Checked="true" />
            <asp:RadioButton ID="rb9Days" runat="server" GroupName="Days" Text="9 Days" />
            <asp:RadioButton ID="rb10Days" runat="server" GroupName="Days" Text="10 Days" />
            <asp:RadioButton ID="rbAllDays" runat="server" GroupName="Days" Text="All Days" /></p>
        <asp:PlaceHolder ID="PlaceHolderCWD" runat="server">
            <div id="divEmployeeDetails" runat="server">
                <p><asp:Label ID="lblEmployeeId" runat="server" AssociatedControlID="txtEmployeeId" />
                    <asp:TextBox ID="txtEmployeeId" runat="server" /></p>
                <p><asp:Label ID="lblEmployeeName" runat="server" AssociatedControlID="txtEmployeeName" />
                    <asp:TextBox ID="txtEmployeeName" runat="server" /></p>
            </div>
        </asp:PlaceHolder>
        <p><asp:LinkButton ID="btn_View" runat="server" OnClick="btn_View_Click" />
            <asp:LinkButton ID="btn_Export" runat="server" OnClick="btn_Export_Click" /></p>
        <asp:Panel ID="pnlReport" runat="server" Visible="false">
            <h3><asp:Label ID="lblSelectedType" runat="server" /></h3>
            <CR:CrystalReportViewer ID="rptViewer" runat="server" />
        </asp:Panel>
    </form>
</body>
</html>
