<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_TA_UI_Contractor_EmployeeInactive" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Inactivate Employee</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Active Employees</h2>
        <asp:Panel ID="pnlError" runat="server" Visible="false" ForeColor="Red"><asp:Label ID="lblError" runat="server" /></asp:Panel>
        <asp:Panel ID="pnlSuccess" runat="server" Visible="false" ForeColor="Green"><asp:Label ID="lblSuccess" runat="server" /></asp:Panel>
        <asp:GridView ID="gvEmployees" runat="server" AutoGenerateColumns="false" OnRowCommand="gvEmployees_RowCommand"
            EmptyDataText="No active employees.">
            <Columns>
                <asp:BoundField DataField="Employee_Code_Id" HeaderText="Code" />
                <asp:BoundField DataField="Employee_FirstName" HeaderText="Name" />
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:LinkButton ID="btnInactive" runat="server" Text="Set inactive" CommandName="SetInactive"
                            CommandArgument='<%# Eval("Employee_Id") + "|" + Eval("Employee_FirstName") %>' />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
