using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LordeTro.Forms.Forms;
using LordeTro.Signatures.Common.Classes;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.FileIO;
using LordeTro.UnifiedSignature.InternetExplorerActiveX.Client;
using Xunit;

namespace UnifiedSignature.Tests
{
    /// <summary>
    /// A web page hosting the browser control (013): the page's object element creates the control
    /// and its script calls Initialize and ConfigureSignature. The user reads and closes the
    /// messages the control shows.
    /// </summary>
    public sealed class ActiveXPageDriver : OfficeClientDriver
    {
        /// <summary>Runs the page's script; returns the messages shown and the events the control raised.</summary>
        public string[] RunScript(int servicePort, int fileTransferPort, string userName, string signatureGuid, string customDictionary) => OnUi(() =>
        {
            var seen = new List<string>();
            var page = new Form { Text = "Unified Signature - Internet Explorer" };
            var control = new InternetExplorerActiveXClient();
            control.OnActiveXClientEvent += message => seen.Add("event: " + message);
            page.Controls.Add(control);
            page.Show();
            var user = new Timer { Interval = 100 };
            user.Tick += (sender, e) =>
            {
                foreach (var message in Application.OpenForms.OfType<CustomMessage>().Where(f => f.Visible).ToList())
                {
                    seen.Add("message: " + Find<Label>(message, "lblMessage").Text);
                    message.DialogResult = DialogResult.OK;
                }
            };
            user.Start();

            control.Initialize(0, "localhost", servicePort, fileTransferPort, false);
            control.ConfigureSignature(userName, signatureGuid, customDictionary);

            user.Stop();
            page.Close();
            control.Dispose();
            return seen.ToArray();
        });
    }

    /// <summary>
    /// The service double of the client tests serving a published signature, and Outlook's
    /// signatures folder (%APPDATA%\Microsoft\Signatures) and the client's store under a fresh folder.
    /// The service's (017) access table admits the control's client type only to some of the operations
    /// it calls (not the data source type nor file downloads), so the control is run against the double.
    /// </summary>
    public sealed class ActiveXPageFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "ActiveXPage" + Guid.NewGuid().ToString("N"));
        public readonly SignatureServiceDouble Service = new SignatureServiceDouble();
        public readonly EMailSignature Standard = new EMailSignature
        {
            EMailSignatureItemId = Guid.NewGuid(),
            EMailSignatureName = "Standard",
            EMailSignatureLanguage = new EMailSignatureLanguage("EN", "English"),
            EMailSignatureFiles = new List<EMailSignatureFile>(),
            EMailSignatureIsPublished = true,
            EMailSignatureConfigureForNewEmails = true
        };

        private readonly Dictionary<string, string> _environment = new Dictionary<string, string>();

        public ActiveXPageFixture()
        {
            foreach (var variable in new[] { "LordeTroSignaturesBasePath", "XDG_CONFIG_HOME" })
                _environment[variable] = Environment.GetEnvironmentVariable(variable);
            Environment.SetEnvironmentVariable("LordeTroSignaturesBasePath", Path.Combine(Root, "ProgramData"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "AppData"));
            OfficeClientDisplay.Ensure();
            Service.AddFile(Standard, "Standard_EN.htm", UnifiedSignatureServiceEmailSignatureFileType.HtmlFile, false,
                Encoding.UTF8.GetBytes("<html><body><p><b>[[DisplayName]]</b><br>Sales, Example Ltd.</p>" +
                                       "<p>Example Ltd, 1 High Street, London EC1A 1BB, United Kingdom, registered in England and Wales. Please consider the environment before printing this e-mail.</p></body></html>"));
            Service.Signatures.Add(Standard);
        }

        public string SignaturesFolder => Path.Combine(Root, "AppData", "Microsoft", "Signatures");

        public void Dispose()
        {
            Service.Dispose();
            foreach (var variable in _environment)
                Environment.SetEnvironmentVariable(variable.Key, variable.Value);
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    [Collection("UnifiedSignatureClient")]
    public class InternetExplorerActiveXTests : IClassFixture<ActiveXPageFixture>
    {
        private readonly ActiveXPageFixture _fixture;

        public InternetExplorerActiveXTests(ActiveXPageFixture fixture)
        {
            _fixture = fixture;
        }

        private string[] RunPage(string userName, string signatureGuid, string customDictionary)
        {
            using (var page = new OfficeClientDomain<ActiveXPageDriver>())
            {
                return page.Driver.RunScript(_fixture.Service.ServicePort, _fixture.Service.FileTransferPort, userName, signatureGuid, customDictionary);
            }
        }

        [Fact]
        public void InitializeAndConfigureSignature_ConfiguresTheSignatureForTheUser()
        {
            var seen = RunPage("Ann Smith", _fixture.Standard.EMailSignatureItemId.ToString(), "Title:Buyer&#44; Europe,Phone:+44 20 7946 0001");

            Assert.Equal(new[] { "message: Email Signature configuration completed successfully.\n\rPlease restart Microsoft Outlook so the configuration can be finalized.\n\rYou can close this browser window or select another published email signature to configure." }, seen);
            Assert.Contains("<b>Ann Smith</b>", File.ReadAllText(Path.Combine(_fixture.SignaturesFolder, "Standard_EN.htm")));
            Assert.Contains(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX, _fixture.Service.Subscriptions.Select(s => s.UnifiedSignatureServiceClientInformationClientType));
            Assert.Contains(_fixture.Service.States, state => state.Any(s => s.UnifiedSignatureServiceClientEMailSignatureItemId == _fixture.Standard.EMailSignatureItemId));
        }

        [Fact]
        public void ConfigureSignature_UnknownSignatureIsReportedToThePage()
        {
            var states = _fixture.Service.States.Count;

            var seen = RunPage("Ann Smith", Guid.NewGuid().ToString(), null);

            Assert.Equal(2, seen.Length);
            Assert.StartsWith("message: ", seen[0]);
            Assert.Equal("event: " + seen[0].Substring("message: ".Length), seen[1]);
            // Nothing was configured, so nothing is reported.
            Assert.Equal(states, _fixture.Service.States.Count);
        }
    }

    /// <summary>The service's (017) access table for the browser control's client type.</summary>
    public class BrowserControlAccessTests : IClassFixture<SignatureServiceFixture>
    {
        private readonly SignatureServiceFixture _fixture;

        public BrowserControlAccessTests(SignatureServiceFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void BrowserControlClientType_IsAdmittedWhereTheAccessTableNamesTheBrowserAndRefusedElsewhere()
        {
            var portal = _fixture.Portal;
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, portal.Service.SetUnifiedSignatureServiceConfiguration(portal.Id, _fixture.Configuration())
                .UnifiedSignatureServiceOperationResponseOperationStatus);
            var signature = _fixture.StoreSignature("Browser", "<html><body><p><b>[[DisplayName]]</b><br>[[Title]]<br>[[Email]]</p>" +
                "<p>LordeTro Ltd, 1 High Street, London EC1A 1BB, United Kingdom, registered in England and Wales. Please consider the environment before printing this e-mail.</p></body></html>");
            var control = new ServiceConnection(_fixture.ServicePort, "Browser " + Guid.NewGuid().ToString("N"), UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX);

            // Admitted: the signatures and the signature built for a user.
            Assert.Contains(control.Service.GetEMailSignatures(control.Id), s => s.EMailSignatureItemId == signature.EMailSignatureItemId);
            var custom = new Dictionary<string, string> { { "mail", "eve@example.com" }, { "displayName", "Eve Example" }, { "title", "Buyer" } };
            Assert.Contains("<b>Eve Example</b>", control.Service.GetEmailSignatureForUser(control.Id, signature.EMailSignatureItemId, "eve",
                DataSourceProviderType.CustomDictionary, custom).EMailSignatureUserHtml);

            // Refused: the configured data source type (answered as Invalid) and the download of a file.
            Assert.Equal(DataSourceProviderType.ActiveDirectory, portal.Service.GetConfiguredDataSourceProviderType(portal.Id));
            Assert.Equal(DataSourceProviderType.Invalid, control.Service.GetConfiguredDataSourceProviderType(control.Id));
            var download = _fixture.Files.DownloadFile(new EMailSignatureDownloadRequest
            {
                EMailSignatureDownloadRequestParameters = new EMailSignatureFileTransferParameters { DocumentFullName = "Browser_en-US/Browser.htm" },
                EMailSignatureDownloadRequestClientInformation = new EMailSignatureFileTransferClientInformation { ClientGUID = control.Id }
            });
            Assert.Equal(new UnauthorizedAccessException().Message, download.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseResult);
            _fixture.Files.DownloadCompleted();
        }
    }
}
