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

        /// <summary>Asks the control, as the browser does before a page's script may call it, for safety for untrusted callers of IDispatch.</summary>
        public int[] AskSafeForScripting() => OnUi(() =>
        {
            var control = new InternetExplorerActiveXClient();
            var dispatch = new Guid("00020400-0000-0000-C000-000000000046");
            control.GetInterfaceSafetyOptions(ref dispatch, out var supported, out var enabled);
            var set = control.SetInterfaceSafetyOptions(ref dispatch, 1, 1);
            control.Dispose();
            return new[] { enabled, set };
        });
    }

    /// <summary>
    /// The service as its host (018) runs it, with the custom dictionary as its data source and a
    /// published signature for every user; Outlook's signatures folder (%APPDATA%\Microsoft\Signatures)
    /// and the control's store under a fresh folder.
    /// </summary>
    public sealed class ActiveXPageFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "ActiveXPage" + Guid.NewGuid().ToString("N"));
        public readonly SignatureServiceFixture Service;
        public readonly EMailSignature Standard;

        private readonly Dictionary<string, string> _environment = new Dictionary<string, string>();

        public ActiveXPageFixture()
        {
            foreach (var variable in new[] { "LordeTroSignaturesBasePath", "XDG_CONFIG_HOME" })
                _environment[variable] = Environment.GetEnvironmentVariable(variable);
            Environment.SetEnvironmentVariable("LordeTroSignaturesBasePath", Path.Combine(Root, "ProgramData"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "AppData"));
            OfficeClientDisplay.Ensure();
            Service = new SignatureServiceFixture();
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Service.Portal.Service.SetUnifiedSignatureServiceConfiguration(Service.Portal.Id,
                Service.Configuration(DataSourceProviderType.CustomDictionary)).UnifiedSignatureServiceOperationResponseOperationStatus);
            Standard = Service.StoreSignature("Standard", "<html><body><p><b>[[DisplayName]]</b><br>[[Title]]<br>[[Email]]</p>" +
                "<p>Example Ltd, 1 High Street, London EC1A 1BB, United Kingdom, registered in England and Wales. Please consider the environment before printing this e-mail.</p></body></html>");
            Service.PublishForEveryone(Standard);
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
        public void InitializeAndConfigureSignature_ConfiguresTheSignatureFromTheCustomDictionary()
        {
            var seen = RunPage("", _fixture.Standard.EMailSignatureItemId.ToString(), "displayName:Eve Example,title:Buyer&#44; Europe,mail:eve@example.com");

            Assert.Equal(new[] { "message: Email Signature configuration completed successfully.\n\rPlease restart Microsoft Outlook so the configuration can be finalized.\n\rYou can close this browser window or select another published email signature to configure." }, seen);
            Assert.Contains("<b>Eve Example</b><br>Buyer, Europe<br>eve@example.com", File.ReadAllText(Directory.GetFiles(_fixture.SignaturesFolder, "Standard*.htm").Single()));
            var controls = _fixture.Service.Portal.Service.GetUnifiedSignatureServiceClients(_fixture.Service.Portal.Id)
                .Where(c => c.UnifiedSignatureServiceClientType == UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX);
            Assert.Contains(controls.SelectMany(c => c.UnifiedSignatureServiceClientEmailSignatures), s => s.UnifiedSignatureServiceClientEMailSignatureItemId == _fixture.Standard.EMailSignatureItemId);
        }

        [Fact]
        public void ConfigureSignature_CustomDictionaryValueWithAColonIsKeptWhole()
        {
            RunPage("", _fixture.Standard.EMailSignatureItemId.ToString(), "displayName:Eve Example,title:Buyer: Europe,mail:eve@example.com");

            Assert.Contains("<b>Eve Example</b><br>Buyer: Europe<br>eve@example.com", File.ReadAllText(Directory.GetFiles(_fixture.SignaturesFolder, "Standard*.htm").Single()));
        }

        [Fact]
        public void ObjectSafety_ControlIsNotDeclaredSafeForUntrustedCallers()
        {
            int[] answers;
            using (var page = new OfficeClientDomain<ActiveXPageDriver>())
            {
                answers = page.Driver.AskSafeForScripting();
            }

            Assert.Equal(0, answers[0] & 1);
            Assert.NotEqual(0, answers[1]);
        }

        [Fact]
        public void ConfigureSignature_UnknownSignatureIsReportedToThePage()
        {
            var seen = RunPage("", Guid.NewGuid().ToString(), "displayName:Eve Example");

            Assert.Equal(2, seen.Length);
            Assert.StartsWith("message: ", seen[0]);
            Assert.Equal("event: " + seen[0].Substring("message: ".Length), seen[1]);
        }
    }

    /// <summary>The service's (017) access lists for the browser control's client type and for a client of no particular type.</summary>
    public class BrowserControlAccessTests : IClassFixture<SignatureServiceFixture>
    {
        private readonly SignatureServiceFixture _fixture;

        public BrowserControlAccessTests(SignatureServiceFixture fixture)
        {
            _fixture = fixture;
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, _fixture.Portal.Service.SetUnifiedSignatureServiceConfiguration(_fixture.Portal.Id, _fixture.Configuration())
                .UnifiedSignatureServiceOperationResponseOperationStatus);
        }

        [Fact]
        public void BrowserControlClientType_IsAdmittedToTheCallsItMakes()
        {
            var signature = _fixture.StoreSignature("Browser", SignatureServiceTests.Html);
            var control = new ServiceConnection(_fixture.ServicePort, "Browser " + Guid.NewGuid().ToString("N"), UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX);

            Assert.Contains(control.Service.GetEMailSignatures(control.Id), s => s.EMailSignatureItemId == signature.EMailSignatureItemId);
            Assert.Equal(DataSourceProviderType.ActiveDirectory, control.Service.GetConfiguredDataSourceProviderType(control.Id));
            var custom = new Dictionary<string, string> { { "mail", "eve@example.com" }, { "displayName", "Eve Example" }, { "title", "Buyer" } };
            Assert.Contains("<b>Eve Example</b>", control.Service.GetEmailSignatureForUser(control.Id, signature.EMailSignatureItemId, "eve",
                DataSourceProviderType.CustomDictionary, custom).EMailSignatureUserHtml);
            var download = _fixture.Files.DownloadFile(new EMailSignatureDownloadRequest
            {
                EMailSignatureDownloadRequestParameters = new EMailSignatureFileTransferParameters { DocumentFullName = "Browser_en-US/Browser.htm" },
                EMailSignatureDownloadRequestClientInformation = new EMailSignatureFileTransferClientInformation { ClientGUID = control.Id }
            });
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription(), download.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseResult);
            Assert.Equal(SignatureServiceTests.Html, new StreamReader(download.EMailSignatureRemoteFileInfoFileByteStream).ReadToEnd());
            _fixture.Files.DownloadCompleted();
        }

        [Fact]
        public void OtherClientType_IsRefusedAnAdminCall()
        {
            var signature = _fixture.StoreSignature("Kept", SignatureServiceTests.Html);
            var other = new ServiceConnection(_fixture.ServicePort, "Other " + Guid.NewGuid().ToString("N"), UnifiedSignatureServiceClientType.UnifiedSignatureOther);
            signature.EMailSignatureConfigureForReplyForward = true;

            var response = other.Service.UpdateEmailSignature(other.Id, signature);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Failure, response.UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.Equal(new UnauthorizedAccessException().Message, response.UnifiedSignatureServiceOperationResponseOperationResult);
            Assert.False(_fixture.Portal.Service.GetEmailSignature(_fixture.Portal.Id, signature.EMailSignatureItemId).EMailSignatureConfigureForReplyForward);
        }
    }
}
