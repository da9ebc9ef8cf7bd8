<%@ Page Language="C#" Inherits="LordeTro.UnifiedSignature.Portal.Pages.BasePage" %>
<script runat="server">
    // BasePage connects to the signature service before this runs; once connected, on to Home.
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsLoggedIn)
            Response.Redirect("~/Pages/Home.aspx");
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Unified Signature Portal</title></head>
<body style="font-family: Arial, Helvetica, sans-serif;">
    <h1>Unified Signature Portal</h1>
    <p>The Unified Signature Service could not be reached. <a href="Default.aspx">Try again</a>.</p>
</body>
</html>
