using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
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

        internal static string RepositoryRoot()
        {
            var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (directory != null && !File.Exists(Path.Combine(directory.FullName, "LordeTro.slnx")))
                directory = directory.Parent;
            return directory?.FullName ?? throw new DirectoryNotFoundException("LordeTro.slnx");
        }
    }
}
