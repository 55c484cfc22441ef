<%@ Page Language="C#" AutoEventWireup="true" Inherits="Index" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Time and Attendance - Sign in</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Sign in</h2>
        <p><label for="txtUserName">User name</label>
            <asp:TextBox ID="txtUserName" runat="server" MaxLength="50" /></p>
        <p><label for="txtPassword">Password</label>
            <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></p>
        <p><asp:Button ID="btnLogin" runat="server" Text="Sign in" OnClick="btnLogin_Click" /></p>
        <p><asp:Label ID="lblMessage" runat="server" ForeColor="Red" /></p>
    </form>
</body>
</html>
