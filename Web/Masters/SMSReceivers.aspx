<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_SMSReceivers" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>SMS Receivers</title>
    <script type="text/javascript">
        function CheckAll() {
            var boxes = document.getElementById('chklstuserGroup').getElementsByTagName('input');
            for (var i = 0; i < boxes.length; i++) boxes[i].checked = document.getElementById('cbAll').checked;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <p><asp:Label ID="lblUsergroup" runat="server" />
            <asp:CheckBox ID="cbAll" runat="server" onclick="CheckAll()" /></p>
        <asp:CheckBoxList ID="chklstuserGroup" runat="server" />
        <p><asp:LinkButton ID="btn_Ok" runat="server" OnClick="btn_Ok_Click" /></p>
    </form>
</body>
</html>
