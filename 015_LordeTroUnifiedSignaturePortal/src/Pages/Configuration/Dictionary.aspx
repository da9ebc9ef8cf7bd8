<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.master" Inherits="LordeTro.UnifiedSignature.Portal.Pages.Configuration.Dictionary" %>
<%-- SelectedIndexChanged: Mono's DropDownList raises no TextChanged. --%>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <p>Provider: <asp:Label ID="lblProvider" runat="server" /></p>
    <table class="form">
        <tr><td>Placeholder:</td><td><asp:DropDownList ID="ddlPlaceHolderItems" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPlaceHolderItems_OnTextChanged" />
            <asp:Label ID="lblPrimaryKey" runat="server" Text="Primary key" Visible="false" /></td></tr>
        <tr><td>Key:</td><td><asp:TextBox ID="txtKey" runat="server" Width="250" /></td></tr>
        <tr><td>Type:</td><td><asp:DropDownList ID="ddlKeyType" runat="server" /></td></tr>
        <tr><td>Mandatory:</td><td><asp:CheckBox ID="chkIsMandatory" runat="server" /></td></tr>
        <tr><td>Read only:</td><td><asp:CheckBox ID="chkIsReadOnly" runat="server" /></td></tr>
        <tr><td>Value:</td><td><asp:TextBox ID="txtValue" runat="server" Width="250" />
            <asp:RadioButton ID="rbValueLeftToRight" runat="server" GroupName="ValueDirection" Text="Left to right" />
            <asp:RadioButton ID="rbValueRightToLeft" runat="server" GroupName="ValueDirection" Text="Right to left" />
            <asp:RadioButton ID="rbValueNoDirection" runat="server" GroupName="ValueDirection" Text="No direction" /></td></tr>
        <tr><td>Default value:</td><td><asp:TextBox ID="txtDefaultValue" runat="server" Width="250" /></td></tr>
        <tr><td>Prefix:</td><td><asp:TextBox ID="txtPrefix" runat="server" Width="250" />
            <asp:RadioButton ID="rbPrefixLeftToRight" runat="server" GroupName="PrefixDirection" Text="Left to right" />
            <asp:RadioButton ID="rbPrefixRightToLeft" runat="server" GroupName="PrefixDirection" Text="Right to left" />
            <asp:RadioButton ID="rbPrefixNoDirection" runat="server" GroupName="PrefixDirection" Text="No direction" /></td></tr>
        <tr><td>Separator:</td><td><asp:TextBox ID="txtSeperator" runat="server" Width="250" />
            <asp:RadioButton ID="rbSeperatorLeftToRight" runat="server" GroupName="SeperatorDirection" Text="Left to right" />
            <asp:RadioButton ID="rbSeperatorRightToLeft" runat="server" GroupName="SeperatorDirection" Text="Right to left" />
            <asp:RadioButton ID="rbSeperatorNoDirection" runat="server" GroupName="SeperatorDirection" Text="No direction" /></td></tr>
        <tr><td>Order:</td><td><asp:TextBox ID="txtOrder" runat="server" Width="60" /> <asp:Label ID="lblOrderRemark" runat="server" /></td></tr>
    </table>
    <p>
        <asp:Button ID="btnUpdateKeyValues" runat="server" Text="Save Key" OnClick="btnUpdateKeyValues_OnClick" />
        <asp:Button ID="btnDeleteKey" runat="server" Text="Delete Key" OnClick="btnDeleteKey_OnClick" OnClientClick="return confirm('Delete this key?');" />
        <asp:Label ID="lblMessage" runat="server" CssClass="error" />
    </p>
    <asp:Table ID="tblPlaceHolders" runat="server" CssClass="grid" />
</asp:Content>
