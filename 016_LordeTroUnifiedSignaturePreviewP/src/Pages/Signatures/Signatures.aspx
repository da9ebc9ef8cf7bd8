<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.Master" Inherits="LordeTro.UnifiedSignature.PreviewPortal.Pages.Signatures.Signatures" %>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <asp:GridView ID="gvSignatures" runat="server" CssClass="grid" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
        EmptyDataText="No signatures are meant for you yet." OnRowDataBound="OnRowDataBound" OnPageIndexChanging="GridViewEmailSignaturesOnPageIndexChanging" />
    <asp:Label ID="lblError" runat="server" CssClass="error" />
</asp:Content>
