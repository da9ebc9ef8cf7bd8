<%@ Page Language="C#" Inherits="LordeTro.UnifiedSignature.Portal.Pages.Signatures.LoadImage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Signature Images</title>
    <script type="text/javascript">function CloseWindow() { window.close(); }</script>
</head>
<body style="font-family: Arial, Helvetica, sans-serif; font-size: 13px;">
    <form id="form1" runat="server">
        <asp:Panel ID="pnlNoImages" runat="server" Visible="false">The signature has no image files.</asp:Panel>
        <asp:ListView ID="lvImages" runat="server">
            <LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate>
            <ItemTemplate>
                <div style="margin-bottom: 10px;">
                    <img src='<%# Eval("ImageStream") %>' alt='<%# Eval("ImageName") %>' style="max-width: 200px;" /><br />
                    <%# Eval("ImageName") %>: <input type="text" readonly="readonly" size="80" value='<%# Eval("ImageUrl") %>' onclick="this.select();" />
                </div>
            </ItemTemplate>
        </asp:ListView>
        <asp:Label ID="lblError" runat="server" ForeColor="Red" />
    </form>
</body>
</html>
