<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_TA_UI_Master_StateModify" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>State</title>
    <script src="../Scripts/MaxLengthh.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SiteMapPath ID="site" runat="server" />
        <h2><asp:Label ID="lbl_HeaderState" runat="server" /></h2>
        <p><asp:Label ID="lbl_CountryName" runat="server" AssociatedControlID="ddl_Country" /> *
            <asp:DropDownList ID="ddl_Country" runat="server" AppendDataBoundItems="true">
                <asp:ListItem Value="0" />
            </asp:DropDownList>
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddl_Country" InitialValue="0" Display="Dynamic" ForeColor="Red" /></p>
        <p><asp:Label ID="lbl_StateName" runat="server" AssociatedControlID="txt_StateName" /> *
            <asp:TextBox ID="txt_StateName" runat="server" MaxLength="100" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txt_StateName" Display="Dynamic" ForeColor="Red" /></p>
        <p>* <asp:Label ID="lbl_IndicatesMandatoryFields" runat="server" /></p>
        <p><asp:LinkButton ID="btn_save" runat="server" OnClick="btn_save_Click" />
            <asp:LinkButton ID="btn_Cancel" runat="server" CausesValidation="false" OnClick="btn_Cancel_Click" /></p>
    </form>
</body>
</html>
