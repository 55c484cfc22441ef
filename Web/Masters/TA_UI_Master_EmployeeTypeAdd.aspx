<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_TA_UI_Master_EmployeeTypeAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Employee Type</title>
    <script src="../Scripts/MaxLengthh.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:SiteMapPath ID="site" runat="server" />
        <h2><asp:Label ID="lbl_Header" runat="server" /></h2>
        <p><asp:Label ID="lbl_Type" runat="server" AssociatedControlID="txtType" /> *
            <asp:TextBox ID="txtType" runat="server" MaxLength="100" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtType" Display="Dynamic" ForeColor="Red" /></p>
        <p><asp:Label ID="lbl_MaxAllowedWorkingDays" runat="server" AssociatedControlID="txt_MaxAllowedWorkingDays" /> *
            <asp:TextBox ID="txt_MaxAllowedWorkingDays" runat="server" MaxLength="3" />
            <asp:RequiredFieldValidator runat="server" ControlToValidate="txt_MaxAllowedWorkingDays" ErrorMessage="Enter the maximum allowed working days" Display="Dynamic" ForeColor="Red" />
            <asp:CompareValidator runat="server" ControlToValidate="txt_MaxAllowedWorkingDays" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number of days" Display="Dynamic" ForeColor="Red" /></p>
        <p><asp:Label ID="lblFlexibleTimings" runat="server" />
            <asp:RadioButton ID="rbtnFlexibleYes" runat="server" GroupName="Flexible" />
            <asp:RadioButton ID="rbtnFlexibleNo" runat="server" GroupName="Flexible" Checked="true" /></p>
        <p><asp:CheckBox ID="chkboxMyprofile" runat="server" /></p>
        <p>* <asp:Label ID="lbl_IndicatesMandatoryFields" runat="server" /></p>
        <p><asp:LinkButton ID="btn_save" runat="server" OnClick="btn_save_Click" />
            <asp:LinkButton ID="btn_Cancel" runat="server" CausesValidation="false" OnClick="btn_Cancel_Click" /></p>
    </form>
</body>
</html>
