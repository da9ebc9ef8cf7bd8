<%@ Page Language="C#" MasterPageFile="~/Pages/SiteMaster.master" Inherits="LordeTro.UnifiedSignature.Portal.Pages.Signatures.Signatures" %>
<asp:Content ContentPlaceHolderID="BodyContentPlaceHolder" runat="server">
    <p><asp:HyperLink ID="hlAddProduct" runat="server" NavigateUrl="~/Pages/Signatures/NewSignature.aspx" Text="Add a new signature" /></p>
    <asp:GridView ID="gvSignatures" runat="server" CssClass="grid" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
        EmptyDataText="No signatures yet." OnRowDataBound="OnRowDataBound" OnPageIndexChanging="gvSignatures_OnPageIndexChanging" />
    <asp:Label ID="lblError" runat="server" CssClass="error" />
</asp:Content>
