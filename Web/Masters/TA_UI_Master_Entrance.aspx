<%@ Page Language="C#" AutoEventWireup="true" Inherits="Masters_TA_UI_Master_Entrance" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web" TagPrefix="dx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Entrance</title>
    <script type="text/javascript">
        // The messages of the restore button (which the page always hides).
        function RestoreAlert() { }
        // Puts the ids of the ticked rows into hdnSelectRow for the delete, restore and permanent-delete buttons.
        function SelectRows() {
            var ids = [], boxes = document.getElementsByTagName('input');
            for (var i = 0; i < boxes.length; i++)
                if (boxes[i].type == 'checkbox' && /chkSelect$/.test(boxes[i].id) && boxes[i].checked) ids.push(boxes[i].value);
            document.getElementById('hdnSelectRow').value = ids.join(',');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SiteMapPath ID="site" runat="server" />
        <h2><asp:Label ID="lbl_EntranceMaster" runat="server" /></h2>
        <p><asp:LinkButton ID="btn_add" runat="server" OnClick="btn_add_Click" />
            <asp:LinkButton ID="btn_Delete" runat="server" OnClientClick="SelectRows();" OnClick="btn_Delete_Click" />
            <asp:LinkButton ID="btn_Restore" runat="server" OnClientClick="SelectRows();" OnClick="btn_Restore_Click" />
            <asp:LinkButton ID="btn_PermanentDelete" runat="server" OnClientClick="SelectRows();" OnClick="btn_PermanentDelete_Click" /></p>
        <asp:HiddenField ID="hdnSelectRow" runat="server" />
        <asp:HiddenField ID="hdnDeletedData" runat="server" />
        <h3><asp:Label ID="lblDataview" runat="server" /></h3>
        <asp:ObjectDataSource ID="odsEntrance" runat="server" TypeName="EntranceEventData" SelectMethod="SelectEntrances" />
        <dx:ASPxGridView ID="grv_Entrance" runat="server" DataSourceID="odsEntrance" OnHtmlRowCreated="grv_Entrance_HtmlRowCreated">
            <Columns>
                <dx:GridViewDataColumn>
                    <DataItemTemplate><input type="checkbox" id="chkSelect" runat="server" value='<%# Eval("Entrance_Id") %>' /></DataItemTemplate>
                </dx:GridViewDataColumn>
                <dx:GridViewDataColumn Caption="Deleted">
                    <DataItemTemplate><asp:Label ID="lblIsDeleted" runat="server" Text='<%# Eval("IsDeleted") %>' /></DataItemTemplate>
                </dx:GridViewDataColumn>
                <dx:GridViewDataColumn FieldName="Entrance_Name" />
                <dx:GridViewDataColumn FieldName="Entrance_Desc" />
                <dx:GridViewDataColumn Caption="View">
                    <DataItemTemplate><asp:HyperLink ID="lnkView" runat="server" Text="View"
                        NavigateUrl='<%# "TA_UI_Master_EntranceView.aspx?Entrance_Id=" + Eval("Entrance_Id") %>' /></DataItemTemplate>
                </dx:GridViewDataColumn>
                <dx:GridViewDataColumn Caption="Edit">
                    <DataItemTemplate><asp:LinkButton ID="lnkEdit" runat="server" Text="Edit" CommandName='<%# Eval("Entrance_Id") %>'
                        OnClick="EditLinkButton_Click" /></DataItemTemplate>
                </dx:GridViewDataColumn>
                <dx:GridViewDataColumn Caption="Delete">
                    <DataItemTemplate><asp:LinkButton ID="btnDelete" runat="server" Text="Delete" CommandName='<%# Eval("Entrance_Id") %>'
                        OnClientClick="return confirm('Delete this entrance?');" OnClick="btn_delete_Click_1" /></DataItemTemplate>
                </dx:GridViewDataColumn>
            </Columns>
        </dx:ASPxGridView>
    </form>
</body>
</html>
