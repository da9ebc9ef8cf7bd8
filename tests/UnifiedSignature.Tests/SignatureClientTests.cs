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
using Microsoft.Win32;
using Xunit;

namespace UnifiedSignature.Tests
{
    /// <summary>
    /// The 011 client warmed up against the service double, with its cache and this user's Outlook
    /// signatures folder under a fresh folder. The client is one instance per process.
    /// </summary>
    public sealed class SignatureClientFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "SignatureClient" + Guid.NewGuid().ToString("N"));
        public readonly SignatureServiceDouble Service = new SignatureServiceDouble();
        public readonly EMailSignature Standard = Signature("Standard", true);
        public readonly EMailSignature Reply = Signature("Reply", false);
        public readonly UnifiedSignatureClient Client;

        private const string Html = "<html><head><meta charset=\"utf-8\"></head><body><p><b>[[DisplayName]]</b><br>Sales, Example Ltd.<br>" +
                                    "<img src=\"Standard_EN/image001.png\" alt=\"logo\"></p><p>Please consider the environment before printing this e-mail.</p></body></html>";

        public SignatureClientFixture()
        {
            Environment.SetEnvironmentVariable("LordeTroSignaturesBasePath", Path.Combine(Root, "ProgramData"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "AppData"));
            Service.AddFile(Standard, "Standard_EN.htm", UnifiedSignatureServiceEmailSignatureFileType.HtmlFile, false, Encoding.UTF8.GetBytes(Html));
            Service.AddFile(Standard, "image001.png", UnifiedSignatureServiceEmailSignatureFileType.ImageFile, true, Enumerable.Range(0, 300).Select(i => (byte)i).ToArray());
            Service.AddFile(Reply, "Reply_EN.htm", UnifiedSignatureServiceEmailSignatureFileType.HtmlFile, false, Encoding.UTF8.GetBytes(Html.Replace("Sales", "Replies")));
            Service.Signatures.Add(Standard);
            Service.Signatures.Add(Reply);

            // The address stays the client setting's default (localhost); the ports are the double's.
            Client = UnifiedSignatureClient.Instance;
            Client.UnifiedSignatureClientType = UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn;
            Client.UnifiedSignatureClientName = "Unified Signature Tests";
            Client.UnifiedSignatureClientServicePort = Service.ServicePort;
            Client.UnifiedSignatureClientFileTransferServicePort = Service.FileTransferPort;
            Client.Warmup();
        }

        private static EMailSignature Signature(string name, bool published) => new EMailSignature
        {
            EMailSignatureItemId = Guid.NewGuid(),
            EMailSignatureName = name,
            EMailSignatureLanguage = new EMailSignatureLanguage("EN", "English"),
            EMailSignatureFiles = new List<EMailSignatureFile>(),
            EMailSignatureIsPublished = published,
            EMailSignatureConfigureForNewEmails = true
        };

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

        private SignatureServiceDouble Service => _fixture.Service;

        [Fact]
        public void Warmup_SubscribesToTheServiceAndTakesItsCallbacks()
        {
            var subscription = Service.Subscriptions.Last();
            Assert.Equal("Unified Signature Tests", subscription.UnifiedSignatureServiceClientInformationName);
            Assert.Equal(Environment.MachineName, subscription.UnifiedSignatureServiceClientInformationHostName);
            Assert.Equal(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn, subscription.UnifiedSignatureServiceClientInformationClientType);
            Assert.Equal(Service.ClientGuid, _fixture.Client.UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationId);
            Assert.Equal(DataSourceProviderType.CustomDictionary, _fixture.Client.UnifiedSignatureClientDataSourceProviderType);

            using (var changed = new ManualResetEventSlim())
            {
                ConnectionChangedEventHandler handler = (sender, e) => changed.Set();
                _fixture.Client.ConnectionChanged += handler;
                Service.Callback.NotifyUpdate(UnifiedSignatureServiceNotificationType.UnifiedSignatureClientApproved, _fixture.Standard);
                Assert.True(changed.Wait(TimeSpan.FromSeconds(20)));
                _fixture.Client.ConnectionChanged -= handler;
            }
        }

        [Fact]
        public void GetEMailSignatures_ListsTheServiceSignatures()
        {
            var signatures = _fixture.Client.UnifiedSignatureClientActions.GetEMailSignatures();

            Assert.Equal(new[] { "Standard", "Reply" }, signatures.Select(s => s.EMailSignatureName));
            Assert.Equal(2, signatures.Single(s => s.EMailSignatureName == "Standard").EMailSignatureFiles.Count);
        }

        [Fact]
        public void DownloadEMailSignature_StoresItsFilesInTheLocalCache()
        {
            var actions = _fixture.Client.UnifiedSignatureClientActions;
            var signature = actions.GetEMailSignature(_fixture.Standard.EMailSignatureItemId);

            var response = actions.DownloadEMailSignature(signature, true);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, response.UnifiedSignatureServiceOperationResponseOperationStatus);
            foreach (var file in signature.EMailSignatureFiles)
            {
                var cached = actions.GetLocalEmailSignatureFileFullName(file);
                Assert.StartsWith(_fixture.Root, cached);
                Assert.Equal(Service.Files.Single(f => f.Key.EndsWith(file.EMailSignatureFileName)).Value, File.ReadAllBytes(cached));
            }
            Assert.True(actions.GetConfiguredClientEmailSignaturesForClient().Single(s => s.EMailSignatureName == "Standard").IsEmailSignatureDownloaded);
            Assert.Contains(UnifiedSignatureServiceClientStatus.EmailSignatureDownloadCompleted, Service.Statuses);
        }

        [Fact]
        public void ConfigureEMailSignature_WritesHtmlRtfAndTextSignature()
        {
            var actions = _fixture.Client.UnifiedSignatureClientActions;
            actions.GetEMailSignature(_fixture.Standard.EMailSignatureItemId);
            var forUser = actions.GetEmailSignatureForUser(_fixture.Standard.EMailSignatureItemId, "Ann Smith", DataSourceProviderType.CustomDictionary);

            var response = actions.ConfigureEMailSignature(forUser);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, response.UnifiedSignatureServiceOperationResponseOperationStatus);
            var signatures = Path.Combine(_fixture.Root, "AppData", "Microsoft", "Signatures");
            Assert.Contains("<b>Ann Smith</b>", File.ReadAllText(Path.Combine(signatures, "Standard_EN.htm")));
            Assert.StartsWith("{\\rtf", File.ReadAllText(Path.Combine(signatures, "Standard_EN.rtf")));
            Assert.Contains("Ann Smith", File.ReadAllText(Path.Combine(signatures, "Standard_EN.txt"), Encoding.Unicode));
            Assert.True(File.Exists(Path.Combine(signatures, "Standard_EN", "image001.png")));
            Assert.Equal("Standard_EN", Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\16.0\Outlook\Profiles\").GetValue("New Signature"));
            Assert.Contains(UnifiedSignatureServiceClientStatus.EmailSignatureConfigurationSucceeded, Service.Statuses);
        }

        [Fact]
        public void SendClientState_ReportsTheSignaturesOfThisClient()
        {
            var actions = _fixture.Client.UnifiedSignatureClientActions;
            actions.GetEMailSignature(_fixture.Standard.EMailSignatureItemId);

            actions.SendUnifiedSignatureServiceClientState(UnifiedSignatureServiceClientState.Active, actions.GetConfiguredClientEmailSignaturesForService());

            var reported = Service.States.Last().Single(s => s.UnifiedSignatureServiceClientEMailSignatureItemId == _fixture.Standard.EMailSignatureItemId);
            Assert.Equal("Standard", reported.UnifiedSignatureServiceClientEMailSignatureName);
            Assert.Equal(Service.ClientGuid, reported.UnifiedSignatureServiceClientEMailSignatureClientId);
        }

        [Fact]
        public void GetEMailSignature_EmptyGuidIsRefusedWithoutAskingTheService()
        {
            var calls = Service.GetEmailSignatureCalls;

            Assert.Null(_fixture.Client.UnifiedSignatureClientActions.GetEMailSignature(Guid.Empty));
            Assert.Equal(calls, Service.GetEmailSignatureCalls);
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
            Assert.Contains(UnifiedSignatureServiceClientStatus.EmailSignatureConfigurationFailed, Service.Statuses);
        }
    }
}
