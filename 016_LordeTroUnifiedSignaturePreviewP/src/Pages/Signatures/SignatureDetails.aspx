<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.Master" Inherits="LordeTro.UnifiedSignature.PreviewPortal.Pages.Signatures.SignatureDetails" %>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <table class="form">
        <tr><td>Name:</td><td><asp:Label ID="lblSignatureName" runat="server" /></td></tr>
        <tr><td>Language:</td><td><asp:Label ID="lblSignatureLanguage" runat="server" /></td></tr>
        <tr><td>Used for new e-mails:</td><td><asp:Image ID="imgUsedForNewEMails" runat="server" /></td></tr>
        <tr><td>Used for replies and forwards:</td><td><asp:Image ID="imgUsedForReplies" runat="server" /></td></tr>
        <tr><td>Configured automatically:</td><td><asp:Image ID="imgAutoConfigure" runat="server" /></td></tr>
        <tr><td>Enforced by policy:</td><td><asp:Image ID="imgEnforcePolicy" runat="server" /></td></tr>
        <tr><td>Groups:</td><td><asp:ListBox ID="lbGroups" runat="server" Rows="3" Width="250" /></td></tr>
        <tr><td>Published:</td><td><asp:Image ID="imgIsPublished" runat="server" /></td></tr>
    </table>
</asp:Content>
<asp:Content ContentPlaceHolderID="customDictionaryContentPlaceHolder" runat="server">
    <h3>Your details</h3>
    <asp:Table ID="customValues" runat="server" CssClass="grid">
        <asp:TableHeaderRow>
            <asp:TableHeaderCell Text="Field" />
            <asp:TableHeaderCell Text="Value" />
        </asp:TableHeaderRow>
    </asp:Table>
</asp:Content>
<asp:Content ContentPlaceHolderID="PanelContentPlaceHolder" runat="server">
    <asp:Panel ID="pnlComment" runat="server">
        <p>Fill in your details and preview the signature; Configure installs it in Outlook through the Unified Signature browser control.</p>
    </asp:Panel>
    <asp:Panel ID="pnlPreviewSignature" runat="server">
        <asp:Button ID="btnPreviewSignature" runat="server" Text="Preview" OnClick="PreviewSignatureOnClick" />
    </asp:Panel>
    <asp:Panel ID="pnlConfigureSignature" runat="server" Visible="false">
        <asp:Button ID="btnConfigureSignature" runat="server" Text="Configure in Outlook" OnClick="ConfigureSignatureOnClick" />
    </asp:Panel>
    <h3>Preview</h3>
</asp:Content>
<asp:Content ContentPlaceHolderID="PanelErrorMessagePlaceHolder" runat="server">
    <asp:Label ID="lblError" runat="server" CssClass="error" />
</asp:Content>
