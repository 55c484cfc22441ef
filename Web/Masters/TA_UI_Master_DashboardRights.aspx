<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_TA_UI_Master_DashboardRights" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Dashboard Rights</title>
    <script type="text/javascript">
        var saveMessage, displayMessage;
        function SetAlertMessages(save, display) { saveMessage = save; displayMessage = display; }
        function CheckAll(all, list) {
            var boxes = document.getElementById(list).getElementsByTagName('input');
            for (var i = 0; i < boxes.length; i++) boxes[i].checked = document.getElementById(all).checked;
        }
        function ConfirmSave() {
            if (!document.getElementById('chkbxDash').checked && !document.getElementById('chkbxGrid').checked
                && !document.getElementById('chkbxChart').checked) { alert(displayMessage); return false; }
            return confirm(saveMessage);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:SiteMapPath ID="site" runat="server" />
        <h2><asp:Label ID="lbl_HeaderUserGroups" runat="server" /></h2>
        <p><asp:Label ID="lbl_UserGroup" runat="server" /> <asp:Label ID="lblGroupName" runat="server" /></p>
        <h3><asp:Label ID="lblDashboardRights" runat="server" /></h3>
        <h4><asp:Label ID="lblAttendanceBoard" runat="server" /></h4>
        <asp:CheckBox ID="cbAttendanceAll" runat="server" onclick="CheckAll('cbAttendanceAll', 'chklstAttendance')" />
        <asp:CheckBoxList ID="chklstAttendance" runat="server" RepeatDirection="Horizontal" />
        <h4><asp:Label ID="lblApprovalBoard" runat="server" /></h4>
        <asp:CheckBox ID="cbApprovalAll" runat="server" onclick="CheckAll('cbApprovalAll', 'chklstApproval')" />
        <asp:CheckBoxList ID="chklstApproval" runat="server" RepeatDirection="Horizontal" />
        <h4><asp:Label ID="lblExceptionData" runat="server" /></h4>
        <asp:CheckBox ID="cbExcepAll" runat="server" onclick="CheckAll('cbExcepAll', 'chklstException')" />
        <asp:CheckBoxList ID="chklstException" runat="server" RepeatDirection="Horizontal" />
        <h4><asp:Label ID="lblDisplay" runat="server" /></h4>
        <asp:CheckBox ID="chkbxDash" runat="server" />
        <asp:CheckBox ID="chkbxGrid" runat="server" />
        <asp:CheckBox ID="chkbxChart" runat="server" />
        <p><asp:LinkButton ID="btn_save" runat="server" OnClientClick="return ConfirmSave();" OnClick="btn_save_Click" />
            <asp:LinkButton ID="btn_cancel" runat="server" OnClick="btn_cancel_Click" /></p>
    </form>
</body>
</html>
