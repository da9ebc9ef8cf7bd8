using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using Xunit;

namespace UnifiedSignature.Tests
{
    /// <summary>PlaceHolderModifer is one instance per process, so its users share this collection.</summary>
    [Collection("PlaceHolderModifer")]
    public class SignatureBuildingTests
    {
        private static PlaceHolderDictionaryValue Laid(int order, string source, TextDirection value, string prefix, TextDirection prefixDirection,
            string separator, TextDirection separatorDirection, bool readOnly = false)
        {
            return new PlaceHolderDictionaryValue(order, source, value, readOnly, prefix, prefixDirection, separator, separatorDirection,
                "", PlaceHolderType.StringWithNumbers, false, false);
        }

        [Fact]
        public void PlaceHolderModifer_FillsSignatureWithPrefixSeparatorAndDirection()
        {
            var modifier = PlaceHolderModifer.Instance;
            try
            {
                modifier.DataSourceProvider = new CustomDictionaryDataSourceProvider(new Dictionary<string, string>
                {
                    { "displayName", "Ann Smith" }, { "title", "Sales Manager" }, { "facsimileTelephoneNumber", " " }, { "telephoneNumber", "+44 20 7946 0001" }
                });
                modifier.ConfiguredPlaceHolders = new DataSourceUserAttributes
                {
                    { "Name", Laid(1, "displayName", TextDirection.Ltr, "", TextDirection.NoDirection, " | ", TextDirection.NoDirection, readOnly: true) },
                    { "Title", Laid(2, "title", TextDirection.Rtl, "", TextDirection.NoDirection, " | ", TextDirection.Ltr) },
                    { "Fax", Laid(3, "facsimileTelephoneNumber", TextDirection.NoDirection, "Fax: ", TextDirection.Ltr, "", TextDirection.NoDirection) },
                    { "Phone", Laid(4, "telephoneNumber", TextDirection.NoDirection, "Tel: ", TextDirection.Ltr, "", TextDirection.NoDirection) }
                };
                modifier.ConnectToDataSource("ann.smith", "");

                // The blank fax is dropped and takes the title's separator with it.
                Assert.Equal("<p><span dir='ltr'>Ann Smith</span> | <span dir='rtl'>Sales Manager</span><br><span dir='ltr'>Tel: </span>+44 20 7946 0001</p>",
                    modifier.ModifySignatureBody("ann.smith", "<p>[[Name]][[Title]][[Fax]]<br>[[Phone]]</p>"));

                var preloaded = modifier.PreloadPlacholderValues("ann.smith");
                Assert.Equal("Sales Manager", preloaded["Title"].PlaceHolderValue);
                Assert.True(preloaded["Name"].PlaceHolderIsReadOnly);
            }
            finally
            {
                modifier.Dispose();
            }
        }

        [Fact]
        public void EMailSignatureConfigurator_WritesSignatureFolderWithImagesAndFileList()
        {
            var root = Path.Combine(Path.GetTempPath(), "Signature" + Guid.NewGuid().ToString("N"));
            var logo = Path.Combine(Directory.CreateDirectory(Path.Combine(root, "source")).FullName, "logo.png");
            File.WriteAllBytes(logo, new byte[] { 137, 80, 78, 71 });
            var folder = Path.Combine(root, "Signatures");
            var html = "<html><head><title>Ann</title></head><body><p>Ann Smith</p><img src=\"" + logo + "\" style=\"width:120px;height:40px\"></body></html>";

            var written = EMailSignatureConfigurator.SaveEmailSignatureVml(html, folder, Path.Combine(folder, "Ann_files"), "Ann.htm");

            Assert.Equal(written, File.ReadAllText(Path.Combine(folder, "Ann.htm")));
            Assert.StartsWith("<html xmlns:v=\"urn:schemas-microsoft-com:vml\"", written);
            Assert.Contains("<link rel=\"File-List\" href=\"Ann_files/filelist.xml\">", written);
            Assert.Contains("<v:imagedata src=\"Ann_files\\logo.png\" o:title=\"logo\"/>", written);
            Assert.Contains("<img width=120 height=40 src=\"Ann_files\\logo.png\" style='width:120px;height:40px' alt=\"logo\" v:shapes=\"logo\">", written);
            Assert.DoesNotContain(logo, written);
            Assert.Equal(File.ReadAllBytes(logo), File.ReadAllBytes(Path.Combine(folder, "Ann_files", "logo.png")));
            Assert.Equal("<xml xmlns:o=\"urn:schemas-microsoft-com:office:office\">\r\n <o:MainFile HRef=\"../Ann.htm\"/>\r\n <o:File HRef=\"filelist.xml\"/>"
                         + Environment.NewLine + "  <o:File HRef=\"logo.png\" />\r\n</xml>",
                File.ReadAllText(Path.Combine(folder, "Ann_files", "filelist.xml")));
        }

        [Fact]
        public void ServiceConfiguration_ValidatesPerProviderAndSetsPrimaryKey()
        {
            var configuration = new UnifiedSignatureServiceConfiguration
            {
                DataSourceProviderType = DataSourceProviderType.ActiveDirectory,
                DataSourceUser = "administrator",
                DataSourcePassword = "P@ssw0rd",
                MaximumConcurrentDownloads = 2,
                ActiveDirectoryDomainName = "lordetro.local",
                ActiveDirectoryDomainDn = "DC=lordetro,DC=local",
                ActiveDirectoryServerFqdn = "dc1.lordetro.local",
                ActiveDirectoryLdapPort = 389,
                ActiveDirectoryDefaultDictionary = new DataSourceUserAttributes
                {
                    { "Email", Placeholders.Attribute(1, "mail") }, { "Title", Placeholders.Attribute(2, "title", primary: true) }
                }
            };
            Assert.True(UnifiedSignatureServiceConfiguration.IsValid(configuration));
            configuration.DataSourceProviderType = DataSourceProviderType.DatabasePreloaded;
            Assert.False(UnifiedSignatureServiceConfiguration.IsValid(configuration));
            configuration.DataSourceProviderType = DataSourceProviderType.ActiveDirectoryPreloaded;

            configuration.SetPrimaryKey("Email");
            Assert.True(configuration.ActiveDirectoryDefaultDictionary["Email"].PlaceHolderIsPrimary);
            Assert.False(configuration.ActiveDirectoryDefaultDictionary["Title"].PlaceHolderIsPrimary);
            Assert.Throws<ApplicationException>(() => configuration.SetPrimaryKey("Mobile"));
        }

        [Fact]
        public void ServiceConfiguration_DictionaryKeepsCommaSeparatorThroughSettingsXml()
        {
            // The service keeps its dictionaries in its settings as this XML.
            var dictionary = new DataSourceUserAttributes
            {
                { "Name", Laid(1, "displayName", TextDirection.NoDirection, "", TextDirection.NoDirection, ", ", TextDirection.NoDirection) },
                { "Title", Laid(2, "title", TextDirection.Rtl, "", TextDirection.NoDirection, "", TextDirection.NoDirection) }
            };
            var serializer = new XmlSerializer(typeof(DataSourceUserAttributes));
            var xml = new StringWriter();
            serializer.Serialize(xml, dictionary);

            var read = (DataSourceUserAttributes)serializer.Deserialize(new StringReader(xml.ToString()));

            Assert.Equal(", ", read["Name"].PlaceHolderSeparator);
            Assert.Equal("displayName", read["Name"].PlaceHolderValue);
            Assert.Equal(TextDirection.Rtl, read["Title"].PlaceHolderValueTextDirection);
        }
    }
}
