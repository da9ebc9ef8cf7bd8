using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using LordeTro.Signatures.Common.Classes;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Service.Interfaces;
using Microsoft.Win32;
using Xunit;

namespace UnifiedSignature.Tests
{
    /// <summary>
    /// The 011 client warmed up against the service as its host (018) runs it, with its cache and
    /// this user's Outlook signatures folder under a fresh folder. The portal has stored a published
    /// signature for everyone with its HTML and an image of real size (more than the 8 KB of text a
    /// message may carry by default). The client is one instance per process.
    /// </summary>
    public sealed class SignatureClientFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "SignatureClient" + Guid.NewGuid().ToString("N"));
        public readonly SignatureServiceFixture Service;
        public readonly EMailSignature Standard;
        public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
        public readonly UnifiedSignatureClient Client;

        private const string Html = "<html><head><meta charset=\"utf-8\"></head><body><p><b>[[DisplayName]]</b><br>[[Title]]<br>Sales, Example Ltd.<br>" +
                                    "<img src=\"Standard_en-US/image001.png\" alt=\"logo\"></p><p>Please consider the environment before printing this e-mail.</p></body></html>";

        public SignatureClientFixture()
        {
            Environment.SetEnvironmentVariable("LordeTroSignaturesBasePath", Path.Combine(Root, "ProgramData"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "AppData"));
            Service = new SignatureServiceFixture();
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.SetUnifiedSignatureServiceConfiguration(PortalId, Service.Configuration())
                .UnifiedSignatureServiceOperationResponseOperationStatus);
            Standard = Service.StoreSignature("Standard", Html);
            Files["Standard.htm"] = Html;
            Files["image001.png"] = new string('x', 30 * 1024);
            Service.Upload(Standard, "image001.png", UnifiedSignatureServiceEmailSignatureFileType.ImageFile, Files["image001.png"]);
            Service.PublishForEveryone(Standard);

            // The address stays the client setting's default (localhost); the ports are the service's.
            Client = UnifiedSignatureClient.Instance;
            Client.UnifiedSignatureClientType = UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn;
            Client.UnifiedSignatureClientName = "Unified Signature Tests";
            Client.UnifiedSignatureClientServicePort = Service.ServicePort;
            Client.UnifiedSignatureClientFileTransferServicePort = Service.FileTransferPort;
            Client.Warmup();
        }

        public IUnifiedEMailSignatureService Portal => Service.Portal.Service;

        public Guid PortalId => Service.Portal.Id;

        public Guid ClientId => Client.UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationId;

        public void Dispose()
        {
            Client.Dispose();
            Service.Dispose();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    [Collection("UnifiedSignatureClient")]
    public class SignatureClientTests : IClassFixture<SignatureClientFixture>
    {
        private readonly SignatureClientFixture _fixture;

        public SignatureClientTests(SignatureClientFixture fixture)
        {
            _fixture = fixture;
        }

        private IUnifiedEMailSignatureService Portal => _fixture.Portal;

        [Fact]
        public void Warmup_SubscribesToTheServiceAndTakesItsCallbacks()
        {
            var listed = Portal.GetUnifiedSignatureServiceClients(_fixture.PortalId).Single(c => c.UnifiedSignatureServiceClientId == _fixture.ClientId);
            Assert.Equal("Unified Signature Tests", listed.UnifiedSignatureServiceClientName);
            Assert.Equal(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn, listed.UnifiedSignatureServiceClientType);
            Assert.Equal(DataSourceProviderType.ActiveDirectory, _fixture.Client.UnifiedSignatureClientDataSourceProviderType);

            using (var changed = new SemaphoreSlim(0))
            {
                ConnectionChangedEventHandler handler = (sender, e) => changed.Release();
                _fixture.Client.ConnectionChanged += handler;
                Portal.BlockUnifiedSignatureServiceClient(_fixture.PortalId, _fixture.ClientId);
                Assert.True(changed.Wait(TimeSpan.FromSeconds(20)));
                Portal.ApproveUnifiedSignatureServiceClient(_fixture.PortalId, _fixture.ClientId);
                Assert.True(changed.Wait(TimeSpan.FromSeconds(20)));
                _fixture.Client.ConnectionChanged -= handler;
            }
        }

        [Fact]
        public void GetEMailSignatures_ListsTheServiceSignatures()
        {
            var signatures = _fixture.Client.UnifiedSignatureClientActions.GetEMailSignatures();

            Assert.Equal("Standard", signatures.Single().EMailSignatureName);
            Assert.Equal(2, signatures.Single().EMailSignatureFiles.Count);
        }

        [Fact]
        public void DownloadEMailSignature_StoresItsFilesOfRealSizeInTheLocalCache()
        {
            var actions = _fixture.Client.UnifiedSignatureClientActions;
            var signature = actions.GetEMailSignature(_fixture.Standard.EMailSignatureItemId);

            var response = actions.DownloadEMailSignature(signature, true);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, response.UnifiedSignatureServiceOperationResponseOperationStatus);
            foreach (var file in signature.EMailSignatureFiles)
            {
                var cached = actions.GetLocalEmailSignatureFileFullName(file);
                Assert.StartsWith(_fixture.Root, cached);
                Assert.Equal(_fixture.Files[file.EMailSignatureFileName], File.ReadAllText(cached));
            }
            Assert.True(actions.GetConfiguredClientEmailSignaturesForClient().Single(s => s.EMailSignatureName == "Standard").IsEmailSignatureDownloaded);
            Assert.Equal(UnifiedSignatureServiceClientStatus.EmailSignatureDownloadCompleted, Portal.GetUnifiedSignatureServiceClientStatus(_fixture.PortalId, _fixture.ClientId));
        }

        [Fact]
        public void ConfigureEMailSignature_WritesHtmlRtfAndTextSignature()
        {
            var actions = _fixture.Client.UnifiedSignatureClientActions;
            actions.GetEMailSignature(_fixture.Standard.EMailSignatureItemId);
            var forUser = actions.GetEmailSignatureForUser(_fixture.Standard.EMailSignatureItemId, "ann.smith", DataSourceProviderType.ActiveDirectory);

            var response = actions.ConfigureEMailSignature(forUser);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, response.UnifiedSignatureServiceOperationResponseOperationStatus);
            var html = Directory.GetFiles(Path.Combine(_fixture.Root, "AppData", "Microsoft", "Signatures"), "Standard*.htm").Single();
            Assert.Contains("<b>Ann Smith</b><br>Sales Manager", File.ReadAllText(html));
            Assert.StartsWith("{\\rtf", File.ReadAllText(Path.ChangeExtension(html, ".rtf")));
            Assert.Contains("Ann Smith", File.ReadAllText(Path.ChangeExtension(html, ".txt"), Encoding.Unicode));
            Assert.Equal("Standard_en-US", Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\16.0\Outlook\Profiles\").GetValue("New Signature"));
            Assert.Equal(UnifiedSignatureServiceClientStatus.EmailSignatureConfigurationSucceeded, Portal.GetUnifiedSignatureServiceClientStatus(_fixture.PortalId, _fixture.ClientId));
        }

        [Fact]
        public void SendClientState_ReportsTheSignaturesOfThisClient()
        {
            var actions = _fixture.Client.UnifiedSignatureClientActions;
            actions.GetEMailSignature(_fixture.Standard.EMailSignatureItemId);

            actions.SendUnifiedSignatureServiceClientState(UnifiedSignatureServiceClientState.Active, actions.GetConfiguredClientEmailSignaturesForService());

            var listed = Portal.GetUnifiedSignatureServiceClients(_fixture.PortalId).Single(c => c.UnifiedSignatureServiceClientId == _fixture.ClientId);
            var reported = listed.UnifiedSignatureServiceClientEmailSignatures.Single(s => s.UnifiedSignatureServiceClientEMailSignatureItemId == _fixture.Standard.EMailSignatureItemId);
            Assert.Equal("Standard", reported.UnifiedSignatureServiceClientEMailSignatureName);
        }

        [Fact]
        public void ConfigureEMailSignature_SignatureNotInTheLocalCacheFails()
        {
            var stranger = new EMailSignature
            {
                EMailSignatureItemId = Guid.NewGuid(),
                EMailSignatureName = "Stranger",
                EMailSignatureLanguage = new EMailSignatureLanguage("EN", "English"),
                EMailSignatureFiles = new List<EMailSignatureFile>(),
                EMailSignatureUserHtml = "<p>Stranger</p>"
            };

            var response = _fixture.Client.UnifiedSignatureClientActions.ConfigureEMailSignature(stranger);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Failure, response.UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.Equal(UnifiedSignatureServiceClientStatus.EmailSignatureConfigurationFailed, Portal.GetUnifiedSignatureServiceClientStatus(_fixture.PortalId, _fixture.ClientId));
        }
    }
}
