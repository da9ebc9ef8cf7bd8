<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.master" Inherits="LordeTro.UnifiedSignature.Portal.Pages.Signatures.SignatureDetails" %>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <table class="form">
        <tr><td>Name:</td><td><asp:Label ID="lblSignatureName" runat="server" /></td></tr>
        <tr><td>Language:</td><td><asp:Label ID="lblSignatureLanguage" runat="server" /></td></tr>
        <tr><td>Used for new e-mails:</td><td><asp:Image ID="imgUsedForNewEMails" runat="server" /></td></tr>
        <tr><td>Used for replies and forwards:</td><td><asp:Image ID="imgUsedForReplies" runat="server" /></td></tr>
        <tr><td>Configured automatically:</td><td><asp:Image ID="imgAutoConfigure" runat="server" /></td></tr>
        <tr><td>Enforced by policy:</td><td><asp:Image ID="imgEnforcePolicy" runat="server" /></td></tr>
        <tr><td>Groups:</td><td><asp:ListBox ID="lbGroups" runat="server" Rows="4" Width="250" /></td></tr>
        <tr><td>Published:</td><td><asp:Image ID="imgIsPublished" runat="server" /></td></tr>
    </table>
    <h3>Preview</h3>
    <asp:Panel ID="pnlPreviewMessage" runat="server" Visible="false">
        <asp:Label ID="lblPreviewMessage" runat="server" />
    </asp:Panel>
    <iframe id="signaturePreviewFrame" runat="server" visible="false" style="width: 100%; height: 300px; border: 1px solid #ccc;"></iframe>
    <h3>Files</h3>
    <asp:GridView ID="gvSignatureFiles" runat="server" CssClass="grid" AutoGenerateColumns="false" EmptyDataText="No files." />
    <p>
        <asp:Button ID="btnEditSignature" runat="server" Text="Edit Signature" OnClick="btnEditSignature_OnClick" />
        <asp:Button ID="btnRemoveSignature" runat="server" Text="Remove Signature" OnClick="btnRemoveSignature_OnClick" OnClientClick="return confirm('Remove this signature?');" />
        <asp:Button ID="btnChangePublishmentStatus" runat="server" Text="Publish Signature" OnClick="btnChangePublishmentStatus_OnClick" />
        <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_OnClick" />
    </p>
    <asp:Label ID="lblError" runat="server" CssClass="error" />
</asp:Content>
