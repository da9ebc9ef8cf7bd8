<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.master" Inherits="LordeTro.UnifiedSignature.Portal.Pages.Clients.Clients" %>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <asp:ScriptManager ID="ScriptManager" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel" runat="server">
        <ContentTemplate>
            <asp:GridView ID="gvClients" runat="server" CssClass="grid" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
                EmptyDataText="No clients have connected yet." OnRowDataBound="OnRowDataBound" OnPageIndexChanging="gvClients_OnPageIndexChanging" />
            <asp:Label ID="lblError" runat="server" CssClass="error" />
            <asp:Timer ID="Timer" runat="server" Interval="30000" OnTick="Timer_OnTick" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
