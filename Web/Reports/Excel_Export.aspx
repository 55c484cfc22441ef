<%@ Page Language="C#" AutoEventWireup="true" Inherits="Reports_Excel_Export" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Export to Excel</title>
</head>
<body>
    <form id="form1" runat="server">
        <%-- The captions of the over time and allowance columns, and "1" here for a sub-total row per employee in
             the monthly attendance export. --%>
        <asp:PlaceHolder runat="server" Visible="false">
            <asp:Label ID="HRSOT" runat="server" Text="Week Day OT Hrs" />
            <asp:Label ID="OFFOT" runat="server" Text="Week Off OT Hrs" />
            <asp:Label ID="HOLOT" runat="server" Text="Holiday OT Hrs" />
            <asp:Label ID="ACTHRSOT" runat="server" Text="Actual Week Day OT Hrs" />
            <asp:Label ID="ACTOFFOT" runat="server" Text="Actual Week Off OT Hrs" />
            <asp:Label ID="ACTHOLOT" runat="server" Text="Actual Holiday OT Hrs" />
            <asp:Label ID="IsSubTot_Rqurd" runat="server" Text="" />
            <asp:Label ID="lblshift" runat="server" Text="Shift Allowance" />
            <asp:Label ID="lblfood" runat="server" Text="Food Allowance" />
            <asp:Label ID="lblmeal" runat="server" Text="Meal Allowance" />
            <asp:Label ID="lblSH" runat="server" Text="SH Allowance" />
            <asp:Label ID="lblshiftModified" runat="server" Text="Modified Shift Allowance" />
            <asp:Label ID="lblfoodModified" runat="server" Text="Modified Food Allowance" />
            <asp:Label ID="lblmealModified" runat="server" Text="Modified Meal Allowance" />
            <asp:Label ID="lblSHmodified" runat="server" Text="Modified SH Allowance" />
            <asp:Label ID="SPEC_NormOT1" runat="server" Text="Special Week Day OT 1" />
            <asp:Label ID="SPEC_NormOT2" runat="server" Text="Special Week Day OT 2" />
            <asp:Label ID="SPEC_OffOT1" runat="server" Text="Special Week Off OT 1" />
            <asp:Label ID="SPEC_OffOT2" runat="server" Text="Special Week Off OT 2" />
            <asp:Label ID="SPEC_HOLOT1" runat="server" Text="Special Holiday OT 1" />
            <asp:Label ID="SPEC_HOLOT2" runat="server" Text="Special Holiday OT 2" />
            <asp:Label ID="Modified_Spec_NormOTHrs1" runat="server" Text="Modified Special Week Day OT 1" />
            <asp:Label ID="Modified_Spec_NormOTHrs2" runat="server" Text="Modified Special Week Day OT 2" />
            <asp:Label ID="Modified_Spec_OffOTHrs1" runat="server" Text="Modified Special Week Off OT 1" />
            <asp:Label ID="Modified_Spec_OffOTHrs2" runat="server" Text="Modified Special Week Off OT 2" />
            <asp:Label ID="Modified_Spec_HolOTHrs1" runat="server" Text="Modified Special Holiday OT 1" />
            <asp:Label ID="Modified_Spec_HolOTHrs2" runat="server" Text="Modified Special Holiday OT 2" />
        </asp:PlaceHolder>
    </form>
</body>
</html>
