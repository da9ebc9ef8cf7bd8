using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Portal.Classes;
using LordeTro.UnifiedSignature.Portal.Models;
using LordeTro.UnifiedSignature.Portal.Models.Utilities;
using Xunit;

namespace UnifiedSignature.Tests
{
    /// <summary>The admin portal's (015) own helpers, run without the web server.</summary>
    public class PortalTests
    {
        private static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 0x0D };

        [Fact]
        public void NewSignatureUpload_TakesImagesOnly()
        {
            // The page has read the upload to its end before it asks.
            var upload = new MemoryStream(Png);
            upload.Seek(0, SeekOrigin.End);
            Assert.True(HttpPostedFileExtensions.IsImage("image/png", upload));
            Assert.Equal(Png.Length, upload.Position);

            Assert.False(HttpPostedFileExtensions.IsImage("image/png", new MemoryStream(Encoding.ASCII.GetBytes("<html></html>"))));
            Assert.False(HttpPostedFileExtensions.IsImage("text/plain", new MemoryStream(Png)));
        }

        [Fact]
        public void DictionaryEdit_PutsTheDictionaryInItsProvidersSlot()
        {
            var configuration = new UnifiedSignatureServiceConfiguration { DataSourceProviderType = DataSourceProviderType.ActiveDirectoryPreloaded };
            var dictionary = new DataSourceUserAttributes { { "DisplayName", new PlaceHolderDictionaryValue { PlaceHolderIsPrimary = true } } };

            Assert.Same(configuration, DictionaryHandler.UpdateConfiguration(configuration, dictionary));
            Assert.Same(dictionary, configuration.ActiveDirectoryDefaultDictionary);
            Assert.NotSame(dictionary, configuration.DatabaseDefaultDictionary);

            configuration.DataSourceProviderType = DataSourceProviderType.Invalid;
            Assert.Throws<ArgumentException>(() => DictionaryHandler.UpdateConfiguration(configuration, dictionary));
        }

        [Fact]
        public void PageRedirects_GoToPagesTheSiteHas()
        {
            var siteRoot = Path.Combine(RepositoryRoot(), "015_LordeTroUnifiedSignaturePortal", "src");
            var urls = typeof(SiteUrls).GetProperties(BindingFlags.Public | BindingFlags.Static).Select(p => (string)p.GetValue(null)).ToList();

            Assert.Equal(5, urls.Count);
            foreach (var url in urls)
                Assert.True(File.Exists(Path.Combine(siteRoot, url.TrimStart('~', '/'))), url);
        }

        [Fact]
        public void PreviewConfigureButton_RegistersTheBrowserControlsConfigureSignatureCall()
        {
            // The preview site's (016) details page writes the script that hands the signature and
            // the user's values to the browser control (013).
            var page = new LordeTro.UnifiedSignature.PreviewPortal.Pages.Signatures.SignatureDetails();
            var signatureGuid = Guid.NewGuid().ToString();
            page.GetType().GetMethod("ConfigureSignature", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string), typeof(Dictionary<string, string>) }, null)
                .Invoke(page, new object[] { signatureGuid, new Dictionary<string, string> { { "Company", "A, B" }, { "Title", "Manager" } } });

            var script = new StringWriter();
            typeof(ClientScriptManager).GetMethod("WriteClientScriptBlocks", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(page.ClientScript, new object[] { new HtmlTextWriter(script) });
            Assert.Contains("unifiedSignatureClient.Initialize(", script.ToString());
            Assert.Contains(string.Format("unifiedSignatureClient.ConfigureSignature(\"\", \"{0}\", \"Company:A&#44; B,Title:Manager\");", signatureGuid), script.ToString());
        }

        [Fact]
        public void DesignThenDetails_TheDetailsPageFindsTheDesignedHtmlAtOnce()
        {
            var root = Path.Combine(Path.GetTempPath(), "PortalDesign" + Guid.NewGuid().ToString("N"));
            var basePath = Environment.GetEnvironmentVariable("LordeTroSignaturesBasePath");
            Environment.SetEnvironmentVariable("LordeTroSignaturesBasePath", root);
            var domain = AppDomain.CreateDomain("PortalClient" + Guid.NewGuid().ToString("N"), null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                using (var service = new SignatureServiceFixture())
                {
                    var portalService = service.Portal.Service;
                    Assert.Equal(LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceOperationStatus.Success,
                        portalService.SetUnifiedSignatureServiceConfiguration(service.Portal.Id, service.Configuration()).UnifiedSignatureServiceOperationResponseOperationStatus);
                    var signature = new LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignature
                    {
                        EMailSignatureItemId = Guid.NewGuid(),
                        EMailSignatureName = "Sales",
                        EMailSignatureLanguage = portalService.GetEmailSignatureLanguage(service.Portal.Id, "en-US"),
                        EMailSignatureFiles = new List<LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignatureFile>(),
                        EMailSignatureConfigurationGroups = new List<LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignatureGroup>()
                    };
                    service.Upload(signature, "logo.png", LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.ImageFile, new string('x', 300));
                    Assert.Equal(LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceOperationStatus.Success,
                        portalService.UpdateEmailSignature(service.Portal.Id, signature).UnifiedSignatureServiceOperationResponseOperationStatus);
                    var portal = (PortalClientDriver)domain.CreateInstanceAndUnwrap(typeof(PortalClientDriver).Assembly.FullName, typeof(PortalClientDriver).FullName);
                    portal.Connect(service.ServicePort, service.FileTransferPort);
                    Assert.Null(portal.DetailsHtml(signature.EMailSignatureItemId));

                    // The design page uploads the signature's HTML file and updates the (unpublished) signature with it.
                    var html = "<html><body><p>[[DisplayName]]</p><img src=\"Sales_en-US/logo.png\" alt=\"logo\"><p>Sales, Example Ltd., 1 High Street, London EC1A 1BB, United Kingdom. Please consider the environment before printing this e-mail.</p></body></html>";
                    service.Upload(signature, "Sales_en-US.htm", LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.HtmlFile, html);
                    Assert.Equal(LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceOperationStatus.Success,
                        portalService.UpdateEmailSignature(service.Portal.Id, signature).UnifiedSignatureServiceOperationResponseOperationStatus);

                    Assert.Equal(html, portal.DetailsHtml(signature.EMailSignatureItemId));
                }
            }
            finally
            {
                OfficeClientDisplay.DeleteSavedSettings(domain.FriendlyName);
                Environment.SetEnvironmentVariable("LordeTroSignaturesBasePath", basePath);
                try { Directory.Delete(root, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void AdminDashboard_CountsTheClientsBeforeAnySignatureExists()
        {
            var domain = AppDomain.CreateDomain("PortalClient" + Guid.NewGuid().ToString("N"), null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                using (var service = new SignatureServiceFixture())
                {
                    // A call of this process's own reaches the file transfer service first, as the upload does
                    // in the test above: without one the driver's warm-up here waits on it for good.
                    Assert.True(service.Files.TestState());
                    var portal = (PortalClientDriver)domain.CreateInstanceAndUnwrap(typeof(PortalClientDriver).Assembly.FullName, typeof(PortalClientDriver).FullName);
                    portal.Connect(service.ServicePort, service.FileTransferPort);
                    var clients = service.Portal.Service.GetUnifiedSignatureServiceClients(service.Portal.Id).Count;
                    Assert.NotEqual(0, clients);
                    Assert.Equal(clients, portal.DashboardTotalClients());
                }
            }
            finally
            {
                OfficeClientDisplay.DeleteSavedSettings(domain.FriendlyName);
            }
        }

        [Fact]
        public void NewSignatureMenu_AfterEditingASignatureWithoutImages_OpensANewSignature()
        {
            using (var service = new SignatureServiceFixture())
            using (var site = new PortalSite(service))
            {
                service.StoreSignature("Plain", SignatureServiceTests.Html);
                var edit = site.EditFirstSignature();
                Assert.Contains("lblSignatureName\">Plain<", edit);

                Assert.DoesNotContain("lblSignatureName", site.Get("NewSignature.aspx"));
            }
        }

        [Fact]
        public void NewSignatureEdit_ShowsTheSignaturesImageAsAnImageDataUrl()
        {
            using (var service = new SignatureServiceFixture())
            using (var site = new PortalSite(service))
            {
                var signature = service.StoreSignature("Logo", SignatureServiceTests.Html);
                service.Upload(signature, "logo.png", LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.ImageFile, new string('x', 300));
                Assert.Equal(LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceOperationStatus.Success,
                    service.Portal.Service.UpdateEmailSignature(service.Portal.Id, signature).UnifiedSignatureServiceOperationResponseOperationStatus);
                var edit = site.EditFirstSignature();

                Assert.Contains("src=\"data:image/png;base64,eHh4", edit);
            }
        }

        [Fact]
        public void PreviewPortalDetails_PreloadedValuesFillThePreview()
        {
            // The preview site (016) as the README starts it, from a copy of its folder pointed at the
            // service, which is set to the directory with preloaded values and otherwise its defaults.
            using (var service = new SignatureServiceFixture())
            {
                var configuration = service.Configuration(DataSourceProviderType.ActiveDirectoryPreloaded);
                var defaults = service.Portal.Service.GetUnifiedSignatureServiceConfiguration(service.Portal.Id);
                configuration.ActiveDirectoryDefaultDictionary = defaults.ActiveDirectoryDefaultDictionary;
                configuration.CustomDictionaryDefaultDictionary = defaults.CustomDictionaryDefaultDictionary;
                service.Portal.Service.SetUnifiedSignatureServiceConfiguration(service.Portal.Id, configuration);
                var signature = service.StoreSignature("Preview", SignatureServiceTests.Html);
                // The signed-in user is the login user: here Ann Smith of the directory.
                using (var ann = new DirectoryEntry("LDAP://" + service.Directory.Host + ":" + service.Directory.Port + "/CN=Ann Smith,CN=Users," + SlapdDirectory.DomainDn,
                    "CN=Administrator,CN=Users," + SlapdDirectory.DomainDn, SlapdDirectory.Password, AuthenticationTypes.None))
                {
                    ann.Properties["sAMAccountName"].Value = Environment.UserName;
                    ann.CommitChanges();
                }

                using (var site = new PortalSite(service, "016_LordeTroUnifiedSignaturePreviewP"))
                {
                    var page = site.Get("SignatureDetails.aspx?id=" + signature.EMailSignatureItemId);

                    var frame = Regex.Match(page, "<iframe[^>]* src=\"/([^\"]+)\"");
                    Assert.True(frame.Success, page);
                    Assert.Contains("<b>Ann Smith</b><br>Sales Manager<br>ann.smith@lordetro.local", File.ReadAllText(Path.Combine(site.Folder, frame.Groups[1].Value)));
                }
            }
        }

        internal static string RepositoryRoot()
        {
            var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (directory != null && !File.Exists(Path.Combine(directory.FullName, "LordeTro.slnx")))
                directory = directory.Parent;
            return directory?.FullName ?? throw new DirectoryNotFoundException("LordeTro.slnx");
        }
    }

    /// <summary>
    /// A portal site (015 admin, or 016 preview) as the README starts it, from a copy of its folder pointed
    /// at the service, and a browser session on its signature pages.
    /// </summary>
    public sealed class PortalSite : WebClient
    {
        private readonly CookieContainer _cookies = new CookieContainer();
        private readonly Process _xsp4;
        private readonly int _port = SignatureServiceFixture.FreePort();

        public PortalSite(SignatureServiceFixture service, string part = "015_LordeTroUnifiedSignaturePortal")
        {
            var site = Folder = Path.Combine(service.Root, part);
            var source = Path.Combine(PortalTests.RepositoryRoot(), part, "src");
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file.Replace(source, site)));
                File.Copy(file, file.Replace(source, site));
            }
            var webConfig = Path.Combine(site, "Web.config");
            File.WriteAllText(webConfig, File.ReadAllText(webConfig).Replace("5791", service.ServicePort.ToString()).Replace("5792", service.FileTransferPort.ToString()));
            _xsp4 = Process.Start(new ProcessStartInfo(Path.Combine(PortalTests.RepositoryRoot(), "stubs", "xsp4", "xsp4"),
                string.Format("--port {0} --root \"{1}\" --nonstop", _port, site)) { UseShellExecute = false, RedirectStandardOutput = true });
        }

        /// <summary>The site's folder, the copy that xsp4 serves.</summary>
        public string Folder { get; }

        /// <summary>A signature page, once the site answers.</summary>
        public string Get(string page)
        {
            string html = null;
            OfficeClientDriver.Eventually(() =>
            {
                try { html = DownloadString(Url(page)); }
                catch (WebException) { }
                return html != null;
            }, "the portal does not answer");
            return html;
        }

        /// <summary>Posts the page's form back, as its event target or the button named does, and returns where it leads.</summary>
        public string PostBack(string page, string html, string eventTarget, string button = null, string buttonText = null)
        {
            var form = new System.Collections.Specialized.NameValueCollection { { "__EVENTTARGET", eventTarget }, { "__EVENTARGUMENT", "" } };
            foreach (var field in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
                form.Add(field, WebUtility.HtmlDecode(Regex.Match(html, "id=\"" + field + "\" value=\"([^\"]*)\"").Groups[1].Value));
            if (button != null) form.Add(button, buttonText);
            return Encoding.UTF8.GetString(UploadValues(Url(page), form));
        }

        /// <summary>The signatures list's first Details link, then the details page's Edit Signature button.</summary>
        public string EditFirstSignature()
        {
            var list = Get("Signatures.aspx");
            PostBack("Signatures.aspx", list, Regex.Match(list, "__doPostBack\\(&#39;([^&]+)&#39;").Groups[1].Value);
            return PostBack("SignatureDetails.aspx", Get("SignatureDetails.aspx"), "", "ctl00$BodyContentPlaceHolder$btnEditSignature", "Edit Signature");
        }

        private string Url(string page) => string.Format("http://localhost:{0}/Pages/Signatures/{1}", _port, page);

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = (HttpWebRequest)base.GetWebRequest(address);
            request.CookieContainer = _cookies;
            return request;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_xsp4.HasExited)
            {
                _xsp4.Kill();
                _xsp4.WaitForExit();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The management portal's 011 client, in an AppDomain of its own (the client is one instance per
    /// process), doing what the portal's pages do with it.
    /// </summary>
    public sealed class PortalClientDriver : MarshalByRefObject
    {
        public void Connect(int servicePort, int fileTransferPort)
        {
            // The portal's own instance first: its constructor points the client at the ports of its settings.
            var client = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient;
            client.UnifiedSignatureClientType = LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal;
            client.UnifiedSignatureClientName = "Portal Tests";
            client.UnifiedSignatureClientServicePort = servicePort;
            client.UnifiedSignatureClientFileTransferServicePort = fileTransferPort;
            client.Warmup();
        }

        /// <summary>As the admin area's dashboard (Admin/Home/Index): the number of clients its view is given.</summary>
        public int DashboardTotalClients()
        {
            // Through reflection: the controller's base classes are in System.Web.Mvc, which this project does not reference.
            var home = Activator.CreateInstance(typeof(UnifiedSignatureServicePortal).Assembly.GetType("LordeTro.UnifiedSignature.Portal.Areas.Admin.Controllers.HomeController"));
            var view = home.GetType().GetMethod("Index").Invoke(home, null);
            return ((LordeTro.UnifiedSignature.Portal.Areas.Admin.Models.SignatureStatsModel)view.GetType().GetProperty("Model").GetValue(view)).TotalClients;
        }

        /// <summary>As the details page: loads the signature, then reads its HTML file where the client keeps it (null if none).</summary>
        public string DetailsHtml(Guid signatureId)
        {
            var actions = LordeTro.UnifiedSignature.Client.Models.UnifiedSignatureClient.Instance.UnifiedSignatureClientActions;
            var html = actions.GetEMailSignature(signatureId, false).EMailSignatureFiles
                .FirstOrDefault(f => f.EMailSignatureFileType == LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.HtmlFile);
            var path = html == null ? null : actions.GetLocalEmailSignatureFileFullName(html);
            return path != null && File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}
