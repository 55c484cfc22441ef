<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_TA_UI_Master_ContractorAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Contractor</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>Contractors / <asp:Label ID="lblBreadcrumb" runat="server" Text="Add" /></p>
        <h2><asp:Label ID="lblPageTitle" runat="server" Text="Add Contractor" /></h2>
        <asp:HiddenField ID="hdnContractorId" runat="server" Value="0" />
        <asp:Panel ID="pnlError" runat="server" Visible="false" ForeColor="Red">
            <asp:Label ID="lblError" runat="server" />
        </asp:Panel>
        <table>
            <tr><td>Contractor code</td><td><asp:TextBox ID="txtContractorCode" runat="server" MaxLength="30" /></td></tr>
            <tr><td>Contractor name</td><td><asp:TextBox ID="txtContractorName" runat="server" MaxLength="100" /></td></tr>
            <tr><td>Contact person</td><td><asp:TextBox ID="txtContactPerson" runat="server" MaxLength="100" /></td></tr>
            <tr><td>E-mail</td><td><asp:TextBox ID="txtEmailId" runat="server" MaxLength="100" /></td></tr>
            <tr><td>Phone number</td><td><asp:TextBox ID="txtPhoneNumber" runat="server" MaxLength="30" /></td></tr>
            <tr><td>User name</td><td><asp:TextBox ID="txtUserName" runat="server" MaxLength="50" /></td></tr>
            <tr><td>Password</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
                <asp:RequiredFieldValidator ID="rfvPassword" runat="server" ControlToValidate="txtPassword" ErrorMessage="Enter the password." />
                <span id="pwdNote" runat="server" visible="false">A new contractor needs a password.</span></td></tr>
            <tr><td>User group</td><td><asp:DropDownList ID="ddlUserGroup" runat="server" /></td></tr>
            <tr><td>Status</td><td><asp:DropDownList ID="ddlStatus" runat="server">
                <asp:ListItem Value="1" Text="Active" />
                <asp:ListItem Value="0" Text="Inactive" />
            </asp:DropDownList></td></tr>
        </table>
        <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /></p>
    </form>
</body>
</html>
