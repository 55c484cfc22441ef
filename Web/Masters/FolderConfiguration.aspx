<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_FolderConfiguration" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Folder Configuration</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SiteMapPath ID="site" runat="server" />
        <h2>Folder Configuration</h2>
        <p><label for="txtempMaster">Employee master</label>
            <asp:TextBox ID="txtempMaster" runat="server" MaxLength="500" Width="400" /></p>
        <p><label for="txtApprovedAttendance">Approved attendance (on duty)</label>
            <asp:TextBox ID="txtApprovedAttendance" runat="server" MaxLength="500" Width="400" /></p>
        <p><label for="txtApprovedAbsence">Approved absence (leave)</label>
            <asp:TextBox ID="txtApprovedAbsence" runat="server" MaxLength="500" Width="400" /></p>
        <p><label for="txtAttendancedata">Timecheck - Attendance data</label>
            <asp:TextBox ID="txtAttendancedata" runat="server" MaxLength="500" Width="400" /></p>
        <p><asp:Button ID="btn_Save" runat="server" Text="Save" OnClick="btn_Save_Click" /></p>
    </form>
</body>
</html>
