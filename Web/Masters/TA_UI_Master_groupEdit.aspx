<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_TA_UI_Master_groupEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>User Groups</title>
    <script type="text/javascript">
        // Called when the group opened is one of individual users; the page itself sets what differs for them.
        function CheckUser() { }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SiteMapPath ID="site" runat="server" />
        <h2><asp:Label ID="lbl_HeaderAddGroups" runat="server" /></h2>
        <p><asp:Label ID="lbl_IndicatesMandatoryFields" runat="server" /></p>
        <p><asp:Label ID="lbl_GroupName" runat="server" AssociatedControlID="txt_groupName" /> *
            <asp:TextBox ID="txt_groupName" runat="server" MaxLength="100" />
            <asp:RequiredFieldValidator ID="Req_LeaveType" runat="server" ControlToValidate="txt_groupName" Display="Dynamic" ForeColor="Red" /></p>
        <p><asp:Label ID="lblIndividualUser" runat="server" />
            <asp:RadioButtonList ID="rbtnIndUsers" runat="server" RepeatDirection="Horizontal" AutoPostBack="true"
                OnSelectedIndexChanged="rbtnIndUsers_OnSelectedIndexChanged">
                <asp:ListItem Value="Yes" />
                <asp:ListItem Value="No" />
            </asp:RadioButtonList></p>
        <p><asp:Label ID="lblSpecialRights" runat="server" />
            <asp:CheckBox ID="cbSpecialRights" runat="server" /></p>
        <asp:RadioButtonList ID="rblReportsBasedOn" runat="server" RepeatDirection="Horizontal">
            <asp:ListItem Value="0" />
            <asp:ListItem Value="1" />
        </asp:RadioButtonList>
        <div id="divAllowLeavePastEntry" runat="server">
            <asp:CheckBox ID="cbAllowLeaveApprovalPastEntry" runat="server" />
        </div>
        <p><asp:LinkButton ID="btn_save" runat="server" OnClick="btn_save_Click" />
            <asp:LinkButton ID="btn_cancel" runat="server" CausesValidation="false" OnClick="btn_cancel_Click" /></p>
        <p><asp:Label ID="lblImportNote" runat="server" /></p>
    </form>
</body>
</html>
