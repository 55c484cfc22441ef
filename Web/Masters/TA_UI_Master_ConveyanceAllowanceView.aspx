<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_TA_UI_Master_ConveyanceAllowanceView" %>
<!DOCTYPE html>
<html id="htmlLeavePolicy" runat="server">
<head runat="server">
    <title>Conveyance Allowance</title>
    <link id="stylebootstrap" runat="server" rel="stylesheet" type="text/css" />
    <link id="stylefontawesome" runat="server" rel="stylesheet" type="text/css" />
    <link id="styleAdminLTE" runat="server" rel="stylesheet" type="text/css" />
    <link id="stylecustom" runat="server" rel="stylesheet" type="text/css" />
    <link id="stylefonts" runat="server" rel="stylesheet" type="text/css" />
</head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Label ID="lbl_HeaderLeavePolicy" runat="server" /></h2>
        <table>
            <tr><td><asp:Label ID="lblCompany" runat="server" /></td><td><asp:Label ID="lblSelectedCompany" runat="server" /></td></tr>
            <tr><td><asp:Label ID="lbl_PolicyName" runat="server" /></td><td><asp:Label ID="lblPolicyName" runat="server" /></td></tr>
            <tr><td><asp:Label ID="lblEmpCategory" runat="server" /></td><td><asp:Label ID="lblEmployeeCategory" runat="server" /></td></tr>
            <tr><td><asp:Label ID="lblEmpType" runat="server" /></td><td><asp:Label ID="lblEmployeeType" runat="server" /></td></tr>
            <tr><td><asp:Label ID="lblGender" runat="server" /></td><td><asp:Label ID="lbl_Gender" runat="server" /></td></tr>
            <tr><td>Maximum Amount</td><td><asp:TextBox ID="txt_MaximumAmount" runat="server" ReadOnly="true" /></td></tr>
            <tr><td>Conveyance Allowance</td><td><asp:TextBox ID="txt_ConveyanceAllowance" runat="server" ReadOnly="true" /></td></tr>
        </table>
    </form>
</body>
</html>
