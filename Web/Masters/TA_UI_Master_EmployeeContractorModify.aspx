<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_TA_UI_Master_EmployeeContractorModify" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Contractor</title>
    <script type="text/javascript">
        // Keeps each text area within its data-maxlength, telling the user the limit.
        function MaxLengthh(message) {
            var areas = document.getElementsByTagName('textarea');
            for (var i = 0; i < areas.length; i++) {
                areas[i].onkeyup = areas[i].onblur = function () {
                    var max = parseInt(this.getAttribute('data-maxlength'), 10);
                    if (max && this.value.length > max) { this.value = this.value.substring(0, max); alert(message + ' ' + max); }
                };
            }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SiteMapPath ID="site" runat="server" />
        <h2><asp:Label ID="lbl_HeaderContractor" runat="server" /></h2>
        <asp:HiddenField ID="hdnContractorMasterId" runat="server" />
        <table>
            <tr><td><asp:Label ID="lbl_ContractorID" runat="server" /> *</td><td><asp:TextBox ID="txt_ContractorID" runat="server" MaxLength="30" /></td></tr>
            <tr><td><asp:Label ID="lbl_ContractorName" runat="server" /> *</td><td><asp:TextBox ID="txt_ContractorName" runat="server" MaxLength="100" /></td></tr>
            <tr><td><asp:Label ID="lbl_EmailID" runat="server" /></td><td><asp:TextBox ID="txt_EmailID" runat="server" MaxLength="100" /></td></tr>
            <tr><td><asp:Label ID="lbl_Mobileno" runat="server" /></td><td><asp:TextBox ID="txt_Mobileno" runat="server" MaxLength="30" /></td></tr>
            <tr><td><asp:Label ID="lbl_ContactorAddress" runat="server" /></td><td><asp:TextBox ID="txt_ContactorAddress" runat="server" TextMode="MultiLine" data-maxlength="200" /></td></tr>
            <tr><td>Street 1</td><td><asp:TextBox ID="txt_Street1" runat="server" MaxLength="200" /></td></tr>
            <tr><td>Street 2</td><td><asp:TextBox ID="txt_Street2" runat="server" MaxLength="200" /></td></tr>
            <tr><td>District</td><td><asp:TextBox ID="txt_District" runat="server" MaxLength="100" /></td></tr>
            <tr><td>Country</td><td><asp:DropDownList ID="ddl_Country" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ddl_Country_SelectedIndexChanged">
                <asp:ListItem Value="0" Text="-Select-" /></asp:DropDownList></td></tr>
            <tr><td>State</td><td><asp:DropDownList ID="ddl_State" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ddl_State_SelectedIndexChanged">
                <asp:ListItem Value="0" Text="-Select-" /></asp:DropDownList></td></tr>
            <tr><td>City</td><td><asp:DropDownList ID="ddl_City" runat="server" AppendDataBoundItems="true">
                <asp:ListItem Value="0" Text="-Select-" /></asp:DropDownList></td></tr>
            <tr><td>Postal code</td><td><asp:TextBox ID="txt_Pincode" runat="server" MaxLength="20" /></td></tr>
            <tr><td>GST number</td><td><asp:TextBox ID="txt_GSTNumber" runat="server" MaxLength="30" /></td></tr>
            <tr><td>User name</td><td><asp:TextBox ID="txt_UserName" runat="server" MaxLength="50" /></td></tr>
            <tr><td>Password</td><td><asp:TextBox ID="txt_Password" runat="server" TextMode="Password" /></td></tr>
            <tr><td>User group</td><td><asp:DropDownList ID="ddl_UserGroup" runat="server" /></td></tr>
        </table>
        <p><asp:Label ID="lbl_IndicatesMandatoryFields" runat="server" /></p>
        <p><asp:LinkButton ID="btn_add" runat="server" OnClick="btn_add_Click" />
            <asp:LinkButton ID="btn_Cancel" runat="server" CausesValidation="false" OnClick="btn_Cancel_Click" /></p>
    </form>
</body>
</html>
