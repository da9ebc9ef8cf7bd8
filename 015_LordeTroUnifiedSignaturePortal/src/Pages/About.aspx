<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.master" Inherits="LordeTro.UnifiedSignature.Portal.Pages.About" %>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <p><%= typeof(LordeTro.UnifiedSignature.Portal.Pages.About).Assembly.GetName().Name %>, version <%= typeof(LordeTro.UnifiedSignature.Portal.Pages.About).Assembly.GetName().Version %></p>
    <p>The administration site of the Unified Signature Service.</p>
</asp:Content>
