<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.master" Inherits="LordeTro.UnifiedSignature.Portal.Pages.Home" %>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <p>Manage the organization's e-mail signatures, the clients that install them and the service configuration.</p>
    <ul>
        <li><a href="<%= ResolveUrl("~/Admin/Home") %>">Dashboard</a></li>
        <li><a href="<%= ResolveUrl("~/Pages/Signatures/Signatures.aspx") %>">Signatures</a></li>
        <li><a href="<%= ResolveUrl("~/Pages/Clients/Clients.aspx") %>">Clients</a></li>
        <li><a href="<%= ResolveUrl("~/Pages/Configuration/Configuration.aspx") %>">Configuration</a></li>
    </ul>
</asp:Content>
