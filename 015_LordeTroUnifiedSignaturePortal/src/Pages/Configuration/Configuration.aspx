<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.master" Inherits="LordeTro.UnifiedSignature.Portal.Pages.Configuration.Configuration" %>
<%-- SelectedIndexChanged: Mono's DropDownList raises no TextChanged. --%>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <h3>Data source</h3>
    <table class="form">
        <tr><td>Provider:</td><td><asp:DropDownList ID="ddlDataProvider" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDataProvider_OnTextChanged" /></td></tr>
        <tr><td>User:</td><td><asp:TextBox ID="txtDataSourceUser" runat="server" Width="350" /></td></tr>
        <tr><td>Password:</td><td><asp:TextBox ID="txtDataSourcePassword" runat="server" TextMode="Password" Width="350" OnPreRender="txtDataSourcePassword_OnPreRender" /></td></tr>
        <tr><td>Maximum concurrent downloads:</td><td><asp:TextBox ID="txtMaximumConcurrentDownloads" runat="server" Width="60" /></td></tr>
        <tr><td>Logging level:</td><td><asp:DropDownList ID="ddlLoggingLevel" runat="server" /></td></tr>
    </table>
    <h3>Database</h3>
    <table class="form">
        <tr><td>Connection string:</td><td><asp:TextBox ID="txtDatabaseConnectionString" runat="server" Width="500" /></td></tr>
        <tr><td>User exists command:</td><td><asp:TextBox ID="txtDatabaseUserExistsCommand" runat="server" Width="500" /></td></tr>
        <tr><td>User locked command:</td><td><asp:TextBox ID="txtDatabaseUserLockedCommand" runat="server" Width="500" /></td></tr>
        <tr><td>User expired command:</td><td><asp:TextBox ID="txtDatabaseUserExpiredCommand" runat="server" Width="500" /></td></tr>
        <tr><td>User disabled command:</td><td><asp:TextBox ID="txtDatabaseUserDisabledCommand" runat="server" Width="500" /></td></tr>
        <tr><td>Get property command:</td><td><asp:TextBox ID="txtDatabaseGetPropertyCommand" runat="server" Width="500" /></td></tr>
    </table>
    <h3>Active Directory</h3>
    <table class="form">
        <tr><td>Domain name:</td><td><asp:TextBox ID="txtActiveDirectoryDomainName" runat="server" Width="350" /></td></tr>
        <tr><td>Domain DN:</td><td><asp:TextBox ID="txtActiveDirectoryDomainDn" runat="server" Width="350" /></td></tr>
        <tr><td>Server FQDN:</td><td><asp:TextBox ID="txtActiveDirectoryServerFqdn" runat="server" Width="350" /></td></tr>
        <tr><td>LDAP port:</td><td><asp:TextBox ID="txtActiveDirectoryLdapPort" runat="server" Width="60" /></td></tr>
        <tr><td>Connection:</td><td>
            <asp:RadioButton ID="rbSSL" runat="server" GroupName="Ssl" Text="SSL" />
            <asp:RadioButton ID="rbNoSSL" runat="server" GroupName="Ssl" Text="No SSL" />
        </td></tr>
    </table>
    <p>
        <asp:Button ID="btnTestConnection" runat="server" Text="Test Connection" OnClick="btnTestConnection_OnClick" />
        <asp:Label ID="lblTestConnectionResult" runat="server" />
        <asp:HiddenField ID="hfConnectivityTest" runat="server" />
    </p>
    <p>
        <asp:Button ID="btnUpdate" runat="server" Text="Update" CssClass="SubmitButton" OnClick="btnUpdate_OnClick" />
        <asp:Label ID="lblMessage" runat="server" />
    </p>
</asp:Content>
