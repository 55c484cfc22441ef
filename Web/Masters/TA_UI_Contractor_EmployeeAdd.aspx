<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_TA_UI_Contractor_EmployeeAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Add Employee</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Add Employee</h2>
        <asp:Panel ID="pnlError" runat="server" Visible="false" ForeColor="Red"><asp:Label ID="lblError" runat="server" /></asp:Panel>
        <asp:Panel ID="pnlSuccess" runat="server" Visible="false" ForeColor="Green"><asp:Label ID="lblSuccess" runat="server" /></asp:Panel>
        <table>
            <tr><td>Employee code</td><td><asp:TextBox ID="txtEmpCode" runat="server" MaxLength="30" /></td></tr>
            <tr><td>Name</td><td><asp:TextBox ID="txtFirstName" runat="server" MaxLength="100" /></td></tr>
            <tr><td>Designation</td><td><asp:DropDownList ID="ddlDesignation" runat="server" /></td></tr>
            <tr><td>Date of joining (dd-MM-yyyy)</td><td><asp:TextBox ID="txtDOJ" runat="server" MaxLength="10" /></td></tr>
            <tr><td>Phone</td><td><asp:TextBox ID="txtPhone" runat="server" MaxLength="30" /></td></tr>
        </table>
        <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /></p>
    </form>
</body>
</html>
