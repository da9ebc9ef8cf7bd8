using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.FileIO;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Models;
using LordeTro.UnifiedSignature.ServiceHost.Service;
using Xunit;

namespace UnifiedSignature.Tests
{
    /// <summary>
    /// Opens the signature service (017) and its file transfer, in the AppDomain the fixture makes
    /// for them (its own configuration file: the database connection string).
    /// </summary>
    public sealed class SignatureServiceRunner : MarshalByRefObject
    {
        private ServiceHost _service;
        private ServiceHost _fileTransfer;

        public void Open(int servicePort, int fileTransferPort)
        {
            _service = new ServiceHost(typeof(UnifiedEMailSignatureService));
            _service.AddServiceEndpoint(typeof(IUnifiedEMailSignatureService), SignatureServiceFixture.Binding(), SignatureServiceFixture.ServiceAddress(servicePort));
            _service.Open();
            _fileTransfer = new ServiceHost(typeof(UnifiedEMailSignatureFileTransfer));
            _fileTransfer.AddServiceEndpoint(typeof(IUnifiedEMailSignatureFileTransfer), SignatureServiceFixture.Binding(), SignatureServiceFixture.FileTransferAddress(fileTransferPort));
            _fileTransfer.Open();
        }

        public void Close()
        {
            _service.Abort();
            _fileTransfer.Abort();
        }
    }

    /// <summary>
    /// Starts the signature service (017) as its Windows service host (018) does, from the host's
    /// configuration, in the AppDomain the fixture makes for it.
    /// </summary>
    public sealed class SignatureServiceHostRunner : MarshalByRefObject
    {
        private readonly UnifiedSignatureServiceHost _host = new UnifiedSignatureServiceHost();

        public void Start(int servicePort, int fileTransferPort)
        {
            // Mono reads settings from the program's own configuration only: the host's warm-up
            // client is given the ports its settings hold in the host's configuration.
            UnifiedSignatureClient.Instance.UnifiedSignatureClientServicePort = servicePort;
            UnifiedSignatureClient.Instance.UnifiedSignatureClientFileTransferServicePort = fileTransferPort;
            Call("OnStart", new object[] { new string[0] });
        }

        public void Stop() => Call("OnStop", null);

        private void Call(string method, object[] arguments) =>
            typeof(UnifiedSignatureServiceHost).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_host, arguments);
    }

    /// <summary>Records what the service pushes to a subscribed client.</summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public sealed class ServiceCallback : IUnifiedSignatureServiceCallback
    {
        private readonly BlockingCollection<Tuple<UnifiedSignatureServiceNotificationType, EMailSignatureItem>> _received =
            new BlockingCollection<Tuple<UnifiedSignatureServiceNotificationType, EMailSignatureItem>>();

        public void NotifyUpdate(UnifiedSignatureServiceNotificationType unifiedSignatureServiceNotificationType, EMailSignatureItem modifiedEmailSignatureItem)
        {
            _received.Add(Tuple.Create(unifiedSignatureServiceNotificationType, modifiedEmailSignatureItem));
        }

        public Tuple<UnifiedSignatureServiceNotificationType, EMailSignatureItem> Next()
        {
            Tuple<UnifiedSignatureServiceNotificationType, EMailSignatureItem> item;
            Assert.True(_received.TryTake(out item, TimeSpan.FromSeconds(20)), "no notification arrived");
            return item;
        }
    }

    /// <summary>A client connected to the service the way the 011 client connects: duplex, subscribed.</summary>
    public sealed class ServiceConnection
    {
        public readonly ServiceCallback Callback = new ServiceCallback();
        public readonly IUnifiedEMailSignatureService Service;
        public readonly UnifiedSignatureServiceClientInformation Information;

        public ServiceConnection(int port, string name, UnifiedSignatureServiceClientType type)
        {
            Service = new DuplexChannelFactory<IUnifiedEMailSignatureService>(new InstanceContext(Callback), SignatureServiceFixture.Binding(),
                SignatureServiceFixture.ServiceAddress(port)).CreateChannel();
            Information = Service.Subscribe(new UnifiedSignatureServiceClientInformation
            {
                UnifiedSignatureServiceClientInformationName = name,
                UnifiedSignatureServiceClientInformationClientType = type,
                UnifiedSignatureServiceClientInformationVersion = new Version(1, 2, 3),
                UnifiedSignatureServiceClientOperatingSystem = "Linux",
                UnifiedSignatureServiceClientInformationHostName = Environment.MachineName
            });
        }

        public Guid Id => Information.UnifiedSignatureServiceClientInformationId;
    }

    /// <summary>
    /// The service as its host (018) runs it, in its own AppDomain on free ports, with its database
    /// and signature store in a fresh folder, the directory (slapd), the management portal and an
    /// Outlook add-in subscribed.
    /// </summary>
    public sealed class SignatureServiceFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "SignatureService" + Guid.NewGuid().ToString("N"));
        public readonly SlapdDirectory Directory = new SlapdDirectory();
        public readonly int ServicePort = FreePort();
        public readonly int FileTransferPort = FreePort();
        public readonly ServiceConnection Portal;
        public readonly ServiceConnection AddIn;
        public readonly IUnifiedEMailSignatureFileTransfer Files;
        private readonly string _domainName = "UnifiedSignatureService" + Guid.NewGuid().ToString("N");
        private readonly AppDomain _domain;
        private readonly SignatureServiceHostRunner _runner;

        public SignatureServiceFixture()
        {
            System.IO.Directory.CreateDirectory(Root);
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LordeTroSignaturesBasePath")))
            {
                Environment.SetEnvironmentVariable("LordeTroSignaturesBasePath", Path.Combine(Root, "ProgramData"));
            }
            // The host's own configuration, on the free ports and with the database in the fresh folder.
            var config = Path.Combine(Root, "service.config");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LordeTro.UnifiedSignature.ServiceHost.exe.config"))
                .Replace("5791", ServicePort.ToString()).Replace("5792", FileTransferPort.ToString())
                .Replace("|DataDirectory|UnifiedSignatureService.sqlite", Path.Combine(Root, "us.sqlite")));
            // The domain's name names the folder Mono keeps its saved user settings in; a fresh one
            // starts from the defaults and is deleted afterwards.
            _domain = AppDomain.CreateDomain(_domainName, null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            _runner = (SignatureServiceHostRunner)_domain.CreateInstanceAndUnwrap(typeof(SignatureServiceHostRunner).Assembly.FullName, typeof(SignatureServiceHostRunner).FullName);
            _runner.Start(ServicePort, FileTransferPort);
            Portal = new ServiceConnection(ServicePort, "Portal " + Guid.NewGuid().ToString("N"), UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal);
            AddIn = new ServiceConnection(ServicePort, "AddIn " + Guid.NewGuid().ToString("N"), UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn);
            Files = new ChannelFactory<IUnifiedEMailSignatureFileTransfer>(Binding(), FileTransferAddress(FileTransferPort)).CreateChannel();
        }

        public static Binding Binding() => new CustomBinding(new BinaryMessageEncodingBindingElement(),
            new TcpTransportBindingElement { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue });

        public static string ServiceAddress(int port) => string.Format("net.tcp://localhost:{0}/UnifiedSignaturesService", port);

        public static string FileTransferAddress(int port) => string.Format("net.tcp://localhost:{0}/UnifiedSignatureServiceFileTranfer", port);

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The placeholders of the signatures: each reads the directory attribute (or custom dictionary key) named.</summary>
        public static DataSourceUserAttributes Placeholders() => new DataSourceUserAttributes
        {
            { "Email", UnifiedSignature.Tests.Placeholders.Attribute(1, "mail", primary: true) },
            { "DisplayName", UnifiedSignature.Tests.Placeholders.Attribute(2, "displayName") },
            { "Title", UnifiedSignature.Tests.Placeholders.Attribute(3, "title") }
        };

        /// <summary>The data source is the directory (slapd); the custom dictionary has the same placeholders.</summary>
        public UnifiedSignatureServiceConfiguration Configuration(DataSourceProviderType type = DataSourceProviderType.ActiveDirectory) => new UnifiedSignatureServiceConfiguration
        {
            DataSourceProviderType = type,
            DataSourceUser = SlapdDirectory.AdminName,
            DataSourcePassword = SlapdDirectory.Password,
            MaximumConcurrentDownloads = 4,
            LoggingLevel = EventSeverity.Information,
            ActiveDirectoryDomainName = Directory.Host + ":" + Directory.Port,
            ActiveDirectoryDomainDn = SlapdDirectory.DomainDn,
            ActiveDirectoryServerFqdn = Directory.Host,
            ActiveDirectoryLdapPort = Directory.Port,
            ActiveDirectoryDefaultDictionary = Placeholders(),
            CustomDictionaryDefaultDictionary = Placeholders()
        };

        /// <summary>Uploads a file of a signature, named as the 011 client names it, and returns its record.</summary>
        public EMailSignatureFile Upload(EMailSignature signature, string fileName, UnifiedSignatureServiceEmailSignatureFileType type, string content)
        {
            var bytes = Encoding.UTF8.GetBytes(content);
            var file = new EMailSignatureFile
            {
                EMailSignatureItemId = Guid.NewGuid(),
                EMailSignatureId = signature.EMailSignatureItemId,
                EMailSignatureName = signature.EMailSignatureName,
                EMailSignatureLanguageCode = signature.EMailSignatureLanguage.EMailSignatueLanguageCode,
                EMailSignatureFileName = fileName,
                EMailSignatureFileType = type,
                EMailSignatureFileLength = bytes.Length,
                EMailSignatureFileMd5Hash = General.GetFileMd5Hash(new MemoryStream(bytes))
            };
            var response = Files.UploadFile(new EMailSignatureRemoteFileInfo
            {
                EMailSignatureRemoteFileInfoParameters = new EMailSignatureFileTransferParameters
                {
                    DocumentFullName = signature.EMailSignatureName + "_" + file.EMailSignatureLanguageCode + "/" + fileName,
                    RemoteFileLength = bytes.Length,
                    EMailSignatureDocumentWorkspaceGUID = signature.EMailSignatureItemId,
                    EMailSignatureDocumentVersionGUID = file.EMailSignatureItemId
                },
                EMailSignatureRemoteFileInfoClientInformation = new EMailSignatureFileTransferClientInformation { ClientGUID = Portal.Id },
                EMailSignatureRemoteFileInfoFileByteStream = new MemoryStream(bytes)
            });
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription(), response.EMailSignatureFileTransferOperationResponseResult);
            signature.EMailSignatureFiles.Add(file);
            return file;
        }

        /// <summary>A new signature of the portal, stored through UpdateEmailSignature, with an HTML file.</summary>
        public EMailSignature StoreSignature(string name, string html)
        {
            var signature = new EMailSignature
            {
                EMailSignatureItemId = Guid.NewGuid(),
                EMailSignatureName = name,
                EMailSignatureLanguage = Portal.Service.GetEmailSignatureLanguage(Portal.Id, "en-US"),
                EMailSignatureFiles = new List<EMailSignatureFile>(),
                EMailSignatureConfigurationGroups = new List<EMailSignatureGroup>(),
                EMailSignatureConfigureForNewEmails = true
            };
            signature.EMailSignatureConfigurationGroups.Add(new EMailSignatureGroup("Sales") { EMailSignatureId = signature.EMailSignatureItemId });
            Upload(signature, name + ".htm", UnifiedSignatureServiceEmailSignatureFileType.HtmlFile, html);
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success,
                Portal.Service.UpdateEmailSignature(Portal.Id, signature).UnifiedSignatureServiceOperationResponseOperationStatus);
            return signature;
        }

        /// <summary>Takes the signature's groups away and publishes it, so that it is every user's.</summary>
        public void PublishForEveryone(EMailSignature signature)
        {
            signature.EMailSignatureConfigurationGroups.Clear();
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.Service.UpdateEmailSignature(Portal.Id, signature).UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.Service.PublishEmailSignature(Portal.Id, signature.EMailSignatureItemId).UnifiedSignatureServiceOperationResponseOperationStatus);
        }

        public void Dispose()
        {
            _runner.Stop();
            // The domain stays loaded, as the office clients' does: unloading it under Mono while
            // WCF's listener threads wind down crashes the runtime.
            Directory.Dispose();
            System.IO.Directory.Delete(Root, true);
            var settings = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            foreach (var saved in System.IO.Directory.GetDirectories(settings).SelectMany(d => System.IO.Directory.GetDirectories(d, _domainName + "*")))
            {
                System.IO.Directory.Delete(saved, true);
            }
        }
    }

    public class SignatureServiceTests : IClassFixture<SignatureServiceFixture>
    {
        internal const string Html = "<html><body><p><b>[[DisplayName]]</b><br>[[Title]]<br>[[Email]]</p>" +
                                    "<p>LordeTro Ltd, 1 High Street, London EC1A 1BB, United Kingdom, registered in England and Wales. Please consider the environment before printing this e-mail.</p></body></html>";

        private readonly SignatureServiceFixture _fixture;

        public SignatureServiceTests(SignatureServiceFixture fixture)
        {
            _fixture = fixture;
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.SetUnifiedSignatureServiceConfiguration(PortalId, _fixture.Configuration())
                .UnifiedSignatureServiceOperationResponseOperationStatus);
        }

        private IUnifiedEMailSignatureService Portal => _fixture.Portal.Service;

        private Guid PortalId => _fixture.Portal.Id;

        [Fact]
        public void SubscribeAndWarmUp_RegistersTheClientsAndServesTheLanguages()
        {
            Assert.True(_fixture.Portal.Information.UnifiedSignatureServiceClientInformationApproved);
            Assert.NotEqual(Guid.Empty, PortalId);
            Portal.WarmUp();
            Assert.True(Portal.TestState());
            Assert.True(_fixture.Files.TestState());
            Assert.Contains(Portal.GetEmailSignatureLanguages(PortalId), l => l.EMailSignatueLanguageCode == "de-DE");
            Assert.Equal("English (United States)", Portal.GetEmailSignatureLanguage(PortalId, "en-US").EMailSignatueLanguageName);
            // A client that never subscribed is refused.
            Assert.Null(Portal.GetEmailSignatureLanguages(Guid.NewGuid()));
        }

        [Fact]
        public void GetAndSetServiceConfiguration_SavesTheConfigurationAndRefusesAnIncompleteOne()
        {
            var configuration = _fixture.Configuration(DataSourceProviderType.CustomDictionary);
            configuration.MaximumConcurrentDownloads = 7;
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success,
                Portal.SetUnifiedSignatureServiceConfiguration(PortalId, configuration).UnifiedSignatureServiceOperationResponseOperationStatus);

            var read = Portal.GetUnifiedSignatureServiceConfiguration(PortalId);
            Assert.Equal(DataSourceProviderType.CustomDictionary, read.DataSourceProviderType);
            Assert.Equal(7, read.MaximumConcurrentDownloads);
            Assert.Equal("title", read.CustomDictionaryDefaultDictionary["Title"].PlaceHolderValue);
            Assert.Equal(DataSourceProviderType.CustomDictionary, Portal.GetConfiguredDataSourceProviderType(PortalId));

            configuration.DataSourceUser = "";
            var refused = Portal.SetUnifiedSignatureServiceConfiguration(PortalId, configuration);
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Failure, refused.UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.Equal("Invalid service configuration.", refused.UnifiedSignatureServiceOperationResponseOperationResult);
        }

        [Fact]
        public void SignatureWithFiles_IsListedUpdatedPublishedUnpublishedDownloadedAndRemoved()
        {
            // Adding is behind the licence, which the licensing library refuses; an empty name is
            // refused before that.
            var unnamed = new EMailSignature { EMailSignatureItemId = Guid.NewGuid(), EMailSignatureName = "", EMailSignatureLanguage = new EMailSignatureLanguage("en-US", "English") };
            Assert.Equal("Invalid E-Mail signature.", Portal.AddNewEmailSignature(PortalId, unnamed).UnifiedSignatureServiceOperationResponseOperationResult);
            var added = Portal.AddNewEmailSignature(PortalId, new EMailSignature { EMailSignatureItemId = Guid.NewGuid(), EMailSignatureName = "Added", EMailSignatureLanguage = new EMailSignatureLanguage("en-US", "English") });
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Failure, added.UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.Contains("no licensed module", added.UnifiedSignatureServiceOperationResponseOperationResult);

            // UpdateEmailSignature stores a signature that is not stored yet.
            var signature = _fixture.StoreSignature("Lifecycle", Html);
            var logo = _fixture.Upload(signature, "logo.png", UnifiedSignatureServiceEmailSignatureFileType.ImageFile, new string('x', 400));
            signature.EMailSignatureConfigureForReplyForward = true;
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.UpdateEmailSignature(PortalId, signature).UnifiedSignatureServiceOperationResponseOperationStatus);

            var stored = Portal.GetEmailSignature(PortalId, signature.EMailSignatureItemId);
            Assert.Equal(2, stored.EMailSignatureFiles.Count);
            Assert.True(stored.EMailSignatureConfigureForReplyForward);
            Assert.Equal("Sales", stored.EMailSignatureConfigurationGroups.Single().EMailSignatureGroupIdentifier);
            Assert.Contains(Portal.GetEMailSignatures(PortalId), s => s.EMailSignatureItemId == signature.EMailSignatureItemId);

            Assert.True(Portal.EmailSignatureFileExists(PortalId, logo));
            Assert.Equal(logo.EMailSignatureFileMd5Hash, Portal.GetServerFileHash(logo));
            Assert.Equal(400, _fixture.Files.GetServerFileLength(logo));
            var download = _fixture.Files.DownloadFile(new EMailSignatureDownloadRequest
            {
                EMailSignatureDownloadRequestParameters = new EMailSignatureFileTransferParameters { DocumentFullName = "Lifecycle_en-US/logo.png" },
                EMailSignatureDownloadRequestClientInformation = new EMailSignatureFileTransferClientInformation { ClientGUID = _fixture.AddIn.Id }
            });
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription(), download.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseResult);
            Assert.Equal(new string('x', 400), new StreamReader(download.EMailSignatureRemoteFileInfoFileByteStream).ReadToEnd());
            _fixture.Files.DownloadCompleted();

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.PublishEmailSignature(PortalId, signature.EMailSignatureItemId).UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.True(Portal.GetEmailSignature(PortalId, signature.EMailSignatureItemId).EMailSignatureIsPublished);
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.UnPublishEmailSignature(PortalId, signature.EMailSignatureItemId).UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Failure, Portal.UnPublishEmailSignature(PortalId, signature.EMailSignatureItemId).UnifiedSignatureServiceOperationResponseOperationStatus);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.RemoveEmailSignature(PortalId, signature.EMailSignatureItemId).UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.Null(Portal.GetEmailSignature(PortalId, signature.EMailSignatureItemId));
        }

        [Fact]
        public void DownloadFile_StartedTogetherForTheLastFreeSlot_AdmitsOneOfThem()
        {
            // Requests of a client that has not subscribed yet take a slot and are refused without
            // any file or database work.
            var files = new UnifiedEMailSignatureFileTransfer();
            var request = new EMailSignatureDownloadRequest { EMailSignatureDownloadRequestParameters = new EMailSignatureFileTransferParameters { DocumentFullName = "Lifecycle_en-US/logo.png" } };
            var busy = UnifiedSignatureServiceOperationStatus.ServiceOverloaded.GetEnumDescription();
            Func<bool> start = () => files.DownloadFile(request).EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseResult != busy;
            var limit = 0;
            while (start()) limit++;

            var admitted = new List<int>();
            for (var trial = 0; trial < 100; trial++)
            {
                files.DownloadCompleted();
                var together = new System.Threading.Barrier(8);
                var started = 0;
                var clients = Enumerable.Range(0, 8).Select(_ => new System.Threading.Thread(() =>
                {
                    together.SignalAndWait();
                    if (start()) System.Threading.Interlocked.Increment(ref started);
                })).ToList();
                clients.ForEach(c => c.Start());
                clients.ForEach(c => c.Join());
                admitted.Add(started);
                for (var i = 1; i < started; i++) files.DownloadCompleted();
            }
            for (var i = 0; i < limit; i++) files.DownloadCompleted();

            Assert.All(admitted, a => Assert.Equal(1, a));
        }

        [Fact]
        public void UpdateEmailSignature_FailingAfterTheDelete_KeepsTheStoredSignature()
        {
            var other = _fixture.StoreSignature("HoldsTheFile", Html);
            var signature = _fixture.StoreSignature("KeptOnFailure", Html);
            // A file record that the other signature holds: the new record can't be saved.
            signature.EMailSignatureFiles.Add(other.EMailSignatureFiles.Single());
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Failure, Portal.UpdateEmailSignature(PortalId, signature).UnifiedSignatureServiceOperationResponseOperationStatus);

            var stored = Portal.GetEmailSignature(PortalId, signature.EMailSignatureItemId);
            Assert.NotNull(stored);
            Assert.Equal("KeptOnFailure.htm", stored.EMailSignatureFiles.Single().EMailSignatureFileName);
        }

        [Fact]
        public void UpdateEmailSignature_NotifiesEveryConnectedClient()
        {
            var first = new ServiceConnection(_fixture.ServicePort, "AddIn " + Guid.NewGuid().ToString("N"), UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn);
            var second = new ServiceConnection(_fixture.ServicePort, "AddIn " + Guid.NewGuid().ToString("N"), UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn);

            var signature = _fixture.StoreSignature("Broadcast", Html);

            foreach (var client in new[] { first, second })
            {
                var notification = client.Callback.Next();
                Assert.Equal(UnifiedSignatureServiceNotificationType.EmailSignatureConfigurationChanged, notification.Item1);
                Assert.Equal(signature.EMailSignatureItemId, notification.Item2.EMailSignatureItemId);
            }
        }

        [Fact]
        public void EditDesignedSignatureAddImage_NormalizeFileNamesRunsThroughTheFilesTheServiceReturns()
        {
            // A designed signature (its .htm at the root of its folder) as the portal's edit page
            // has it from the service, with a new image for its sub folder appended as the page does.
            var stored = Portal.GetEmailSignature(PortalId, _fixture.StoreSignature("Designed", Html).EMailSignatureItemId);
            stored.EMailSignatureFiles.Add(new EMailSignatureFile("logo.png", true, 400) { EMailSignatureName = "Designed", EMailSignatureId = stored.EMailSignatureItemId,
                EMailSignatureLanguageCode = "en-US", EMailSignatureFileType = UnifiedSignatureServiceEmailSignatureFileType.ImageFile });

            var html = EMailSignature.NormalizeFileNames(stored).EMailSignatureFiles.Single(f => f.EMailSignatureFileExtension == ".htm");
            Assert.Equal("Designed.htm", html.EMailSignatureFileName);
            Assert.Empty(html.EMailSignatureFileFontReplaceFiles);
        }

        [Fact]
        public void ClientAdministration_BlocksApprovesReportsAndRemovesAClient()
        {
            var client = new ServiceConnection(_fixture.ServicePort, "Login " + Guid.NewGuid().ToString("N"), UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.BlockUnifiedSignatureServiceClient(PortalId, client.Id).UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.Equal(UnifiedSignatureServiceNotificationType.UnifiedSignatureClientBlocked, client.Callback.Next().Item1);
            Assert.Equal(UnifiedSignatureServiceClientState.Blocked, Portal.GetUnifiedSignatureServiceClientState(PortalId, client.Id));
            Assert.Equal(UnifiedSignatureServiceClientStatus.Blocked, Portal.GetUnifiedSignatureServiceClientStatus(PortalId, client.Id));
            Assert.Null(client.Service.GetEMailSignatures(client.Id));
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Failure, Portal.BlockUnifiedSignatureServiceClient(PortalId, client.Id).UnifiedSignatureServiceOperationResponseOperationStatus);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.ApproveUnifiedSignatureServiceClient(PortalId, client.Id).UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.Equal(UnifiedSignatureServiceNotificationType.UnifiedSignatureClientApproved, client.Callback.Next().Item1);
            Assert.Equal(UnifiedSignatureServiceClientState.Active, Portal.GetUnifiedSignatureServiceClientState(PortalId, client.Id));

            // The client reports its status and the signatures it holds.
            var signature = _fixture.StoreSignature("Reported", Html);
            client.Service.SendUnifiedSignatureServiceClientStatus(client.Id, UnifiedSignatureServiceClientStatus.EmailSignatureConfigurationSucceeded);
            client.Service.SendUnifiedSignatureServiceClientState(client.Id, UnifiedSignatureServiceClientState.Active, new List<UnifiedSignatureServiceClientEMailSignature>
            {
                new UnifiedSignatureServiceClientEMailSignature
                {
                    UnifiedSignatureServiceClientEMailSignatureId = Guid.NewGuid(),
                    UnifiedSignatureServiceClientEMailSignatureItemId = signature.EMailSignatureItemId,
                    UnifiedSignatureServiceClientEMailSignatureName = signature.EMailSignatureName,
                    UnifiedSignatureServiceClientEMailSignatureLanguage = signature.EMailSignatureLanguage
                }
            });
            Assert.Equal(UnifiedSignatureServiceClientStatus.EmailSignatureConfigurationSucceeded, Portal.GetUnifiedSignatureServiceClientStatus(PortalId, client.Id));
            var listed = Portal.GetUnifiedSignatureServiceClients(PortalId).Single(c => c.UnifiedSignatureServiceClientId == client.Id);
            Assert.Equal("Reported", listed.UnifiedSignatureServiceClientEmailSignatures.Single().UnifiedSignatureServiceClientEMailSignatureName);
            Assert.Equal("1.2.3", listed.UnifiedSignatureServiceClientInstalledVersion.UnifiedSignatureServiceClientVersionVersion);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.RemoveUnifiedSignatureServiceClient(PortalId, client.Id).UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.DoesNotContain(Portal.GetUnifiedSignatureServiceClients(PortalId), c => c.UnifiedSignatureServiceClientId == client.Id);
            Assert.Equal(UnifiedSignatureServiceClientState.Error, Portal.GetUnifiedSignatureServiceClientState(PortalId, client.Id));
        }

        [Fact]
        public void PreloadedValuesAndSignatureForUser_ComeFromTheCustomDictionaryAndTheDirectory()
        {
            var signature = _fixture.StoreSignature("ForUser", Html);
            var custom = new Dictionary<string, string> { { "mail", "eve@example.com" }, { "displayName", "Eve Example" }, { "title", "Buyer" } };
            var fromDictionary = Portal.GetEmailSignatureForUser(PortalId, signature.EMailSignatureItemId, "eve", DataSourceProviderType.CustomDictionary, custom);
            Assert.Contains("<b>Eve Example</b><br>Buyer<br>eve@example.com", fromDictionary.EMailSignatureUserHtml);

            var preloaded = Portal.GetEmailSignaturePreloadedValuesForUser(PortalId, "ann.smith", DataSourceProviderType.ActiveDirectory);
            Assert.Equal("Sales Manager", preloaded["Title"].PlaceHolderValue);
            Assert.Equal("ann.smith@lordetro.local", preloaded["Email"].PlaceHolderValue);
            var fromDirectory = Portal.GetEmailSignatureForUser(PortalId, signature.EMailSignatureItemId, "ann.smith", DataSourceProviderType.ActiveDirectory, null);
            Assert.Contains("<b>Ann Smith</b><br>Sales Manager<br>ann.smith@lordetro.local", fromDirectory.EMailSignatureUserHtml);
            Assert.True(Portal.ShouldConfigureEmailSignatureForUser(PortalId, signature, "ann.smith", DataSourceProviderType.ActiveDirectory));
            Assert.False(Portal.ShouldConfigureEmailSignatureForUser(PortalId, signature, "carl.brown", DataSourceProviderType.ActiveDirectory));
            Assert.Contains("ann.smith@lordetro.local", Portal.GetAllUsers(PortalId, Guid.Empty).Keys);
            // A user the directory does not hold gets no values.
            Assert.Null(Portal.GetEmailSignaturePreloadedValuesForUser(PortalId, "nobody", DataSourceProviderType.ActiveDirectory));
        }

        [Fact]
        public void SignatureForUser_UnderDatabase_CarriesTheUsersValuesFromTheSqlServerTable()
        {
            using (var sqlServer = new SqlServerStandIn())
            {
                // As the configuration page saves it: the stand-in's table, whose rows are never disabled, locked or expired.
                var configuration = _fixture.Configuration(DataSourceProviderType.Database);
                configuration.DatabaseConnectionString = sqlServer.ConnectionString;
                configuration.DatabaseUserExistsCommand = "select * from Users where UserName = '{0}'";
                configuration.DatabaseGetPropertyCommand = "select {1} from Users where UserName = '{0}'";
                configuration.DatabaseUserDisabledCommand = configuration.DatabaseUserLockedCommand = configuration.DatabaseUserExpiredCommand =
                    "select * from Users where UserName = '{0}' and 1 = 0";
                configuration.DatabaseDefaultDictionary = new DataSourceUserAttributes
                {
                    { "Email", UnifiedSignature.Tests.Placeholders.Attribute(1, "Email", primary: true) },
                    { "DisplayName", UnifiedSignature.Tests.Placeholders.Attribute(2, "DisplayName") },
                    { "Title", UnifiedSignature.Tests.Placeholders.Attribute(3, "Title") }
                };
                Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.SetUnifiedSignatureServiceConfiguration(PortalId, configuration)
                    .UnifiedSignatureServiceOperationResponseOperationStatus);
                var signature = _fixture.StoreSignature("FromDatabase", Html);

                var built = Portal.GetEmailSignatureForUser(PortalId, signature.EMailSignatureItemId, "ann.smith", DataSourceProviderType.Database, null);
                Assert.Contains("<b>Ann Smith</b><br>Sales Manager<br>ann.smith@lordetro.local", built.EMailSignatureUserHtml);
            }
        }

        [Fact]
        public void SignatureOnClient_UnconfigureAndRedownloadReachTheClientConfigureStaysBehindTheLicence()
        {
            var signature = _fixture.StoreSignature("OnClient", Html);
            // Connected after the store, whose broadcast reaches every connected client.
            var addIn = new ServiceConnection(_fixture.ServicePort, "AddIn " + Guid.NewGuid().ToString("N"), UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn);

            var configure = Portal.ConfigureEmailSignatureOnClient(PortalId, addIn.Id, signature);
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Failure, configure.UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.Contains("ResourceDecompressor", configure.UnifiedSignatureServiceOperationResponseOperationResult);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.UnConfigureEmailSignatureOnClient(PortalId, addIn.Id, signature).UnifiedSignatureServiceOperationResponseOperationStatus);
            var unconfigure = addIn.Callback.Next();
            Assert.Equal(UnifiedSignatureServiceNotificationType.EmailSignatureRemovalRequested, unconfigure.Item1);
            Assert.Equal(signature.EMailSignatureItemId, unconfigure.Item2.EMailSignatureItemId);

            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.RedownloadEmailSignatureOnClient(PortalId, addIn.Id, signature).UnifiedSignatureServiceOperationResponseOperationStatus);
            Assert.Equal(UnifiedSignatureServiceNotificationType.EmailSignatureRedownloadRequested, addIn.Callback.Next().Item1);

            // A client that is not connected cannot be reached.
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Failure, Portal.RedownloadEmailSignatureOnClient(PortalId, Guid.NewGuid(), signature).UnifiedSignatureServiceOperationResponseOperationStatus);
        }

        [Fact]
        public void LicenceOperations_RefuseEveryLicence()
        {
            Assert.False(Portal.IsLicenseValidated("Base"));
            Assert.NotEqual(LicenseInfo.Status.Valid, Portal.GetLicenseInfo("Signatures").LicenseStatusCode);
            var all = Portal.GetAllLicensesInfo();
            Assert.Equal(new[] { "Base", "Signatures" }, all.Keys.OrderBy(k => k));
            Assert.All(all.Values, l => Assert.NotEqual(LicenseInfo.Status.Valid, l.LicenseStatusCode));
            Assert.NotEqual(LicenseInfo.Status.Valid, Portal.ReplaceLicense("AAAABBBBCCCCDDDD").LicenseStatusCode);
            Assert.True(Portal.RemoveLicense("Base"));
            Assert.False(Portal.IsLicenseValidated("Base"));
            Assert.False(string.IsNullOrEmpty(Portal.GetMachineCode()));
        }
    }
}
