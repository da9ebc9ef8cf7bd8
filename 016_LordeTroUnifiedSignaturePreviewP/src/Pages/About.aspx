<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.Master" Inherits="LordeTro.UnifiedSignature.PreviewPortal.Pages.About" %>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <p><%= typeof(LordeTro.UnifiedSignature.PreviewPortal.Pages.About).Assembly.GetName().Name %>, version <%= typeof(LordeTro.UnifiedSignature.PreviewPortal.Pages.About).Assembly.GetName().Version %></p>
    <p>Preview the e-mail signatures meant for you, with your own details, and have them configured in Outlook.</p>
</asp:Content>
