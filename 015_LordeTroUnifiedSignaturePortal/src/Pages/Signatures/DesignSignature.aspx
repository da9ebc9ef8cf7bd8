<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.master" Inherits="LordeTro.UnifiedSignature.Portal.Pages.Signatures.DesignSignature" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <table class="form">
        <tr><td>Name:</td><td><asp:Label ID="lblSignatureName" runat="server" /></td></tr>
        <tr><td>Language:</td><td><asp:Label ID="lblSignatureLanguage" runat="server" /></td></tr>
        <tr><td>Used for new e-mails:</td><td><asp:Image ID="imgUsedForNewEMails" runat="server" /></td></tr>
        <tr><td>Used for replies and forwards:</td><td><asp:Image ID="imgUsedForReplies" runat="server" /></td></tr>
        <tr><td>Configured automatically:</td><td><asp:Image ID="imgAutoConfigure" runat="server" /></td></tr>
        <tr><td>Groups:</td><td><asp:ListBox ID="lbGroups" runat="server" Rows="3" Width="250" /></td></tr>
        <tr><td>Published:</td><td><asp:Image ID="imgIsPublished" runat="server" /></td></tr>
    </table>
    <h3>Signature HTML</h3>
    <p>Placeholders are written as [[Key]] with the dictionary's keys. <a href="LoadImage.aspx" target="_blank">The signature's images</a></p>
    <textarea id="htmlEditor" rows="14" style="width: 100%; font-family: monospace;" oninput="showPreview()"></textarea>
    <iframe id="htmlPreview" style="width: 100%; height: 200px; border: 1px solid #ccc;"></iframe>
    <asp:HiddenField ID="hfHtmlContent" runat="server" />
    <asp:HiddenField ID="hfHtmlContentExport" runat="server" />
    <asp:HiddenField ID="hfApplicationName" runat="server" />
    <p>
        <asp:Button ID="btnUpdateSignature" runat="server" Text="Save Signature" OnClick="btnUpdateSignature_OnClick" OnClientClick="exportHtml();" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_OnClick" />
    </p>
    <asp:Label ID="lblError" runat="server" CssClass="error" />
    <script type="text/javascript">
        // The editor: the signature's HTML comes in hfHtmlContent and goes back in hfHtmlContentExport.
        var editor = document.getElementById('htmlEditor');
        function showPreview() { document.getElementById('htmlPreview').srcdoc = editor.value; }
        function exportHtml() { document.getElementById('<%= hfHtmlContentExport.ClientID %>').value = editor.value; }
        editor.value = document.getElementById('<%= hfHtmlContent.ClientID %>').value;
        showPreview();
    </script>
</asp:Content>
