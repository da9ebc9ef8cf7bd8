<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.master" Inherits="LordeTro.UnifiedSignature.Portal.Pages.Clients.ClientDetails" %>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <asp:ScriptManager ID="ScriptManager" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel" runat="server">
        <ContentTemplate>
            <table class="form">
                <tr><td>Client ID:</td><td><asp:Label ID="lblClientID" runat="server" /></td></tr>
                <tr><td>Name:</td><td><asp:Label ID="lblClientName" runat="server" /></td></tr>
                <tr><td>Operating system:</td><td><asp:Label ID="lblClientOperatingSystem" runat="server" /></td></tr>
                <tr><td>Type:</td><td><asp:Label ID="lblClientType" runat="server" /></td></tr>
                <tr><td>IP addresses:</td><td><asp:PlaceHolder ID="phIps" runat="server" /></td></tr>
                <tr><td>Last synced:</td><td><asp:Label ID="lblClientLastSynced" runat="server" /></td></tr>
                <tr><td>Last status:</td><td><asp:Label ID="lblLastStatus" runat="server" /></td></tr>
                <tr><td>Last state:</td><td><asp:Label ID="lblLastState" runat="server" /></td></tr>
            </table>
            <h3>Signatures</h3>
            <asp:GridView ID="gvSignatures" runat="server" CssClass="grid" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
                EmptyDataText="No signatures." OnRowDataBound="OnRowDataBound" OnPageIndexChanging="gvSignatures_OnPageIndexChanging" />
            <asp:Timer ID="Timer" runat="server" Interval="30000" OnTick="Timer_OnTick" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <p>
        <asp:Panel ID="pnlClientModifiers" runat="server">
            <asp:Button ID="btnRemoveClient" runat="server" Text="Remove Client" OnClick="btnRemoveClient_OnClick" OnClientClick="return confirm('Remove this client?');" />
            <asp:Button ID="btnChangeClientState" runat="server" Text="Block Client" OnClick="btnChangeClientState_OnClick" />
        </asp:Panel>
        <asp:Button ID="btnBackToClients" runat="server" Text="Back to Clients" OnClick="btnBackToClients_OnClick" />
    </p>
    <asp:Label ID="lblError" runat="server" CssClass="error" />
</asp:Content>
