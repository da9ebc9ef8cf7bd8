using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using LordeTro.Signatures.Common.Classes;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.FileIO;

namespace UnifiedSignature.Tests
{
    /// <summary>
    /// The operations of the signature service contract (IUnifiedEMailSignatureService, tempuri.org)
    /// that the 011 client calls on Warmup, listing, download, configuration and state report; a test
    /// double until the 017 service is hosted. (Under Mono a call to an operation the service lacks
    /// gets no fault back: it waits for the binding's send timeout.)
    /// </summary>
    [ServiceContract(Name = "IUnifiedEMailSignatureService", Namespace = "http://tempuri.org/", CallbackContract = typeof(IUnifiedSignatureServiceCallback))]
    public interface ISignatureServiceDouble
    {
        [OperationContract]
        UnifiedSignatureServiceClientInformation Subscribe(UnifiedSignatureServiceClientInformation unifiedSignatureServiceClientInformation);

        [OperationContract]
        bool Unsubscribe();

        [OperationContract]
        UnifiedSignatureServiceClientState GetUnifiedSignatureServiceClientState(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid);

        [OperationContract]
        void SendUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientStatus);

        [OperationContract]
        void SendUnifiedSignatureServiceClientState(Guid connectingClientGuid, UnifiedSignatureServiceClientState unifiedSignatureServiceClientState, List<UnifiedSignatureServiceClientEMailSignature> unifiedSignatureServiceClientEMailSignatures);

        [OperationContract]
        List<EMailSignature> GetEMailSignatures(Guid connectingClientGuid);

        [OperationContract]
        EMailSignature GetEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid);

        [OperationContract]
        EMailSignature GetEmailSignatureForUser(Guid connectingClientGuid, Guid eMailSignatureGuid, string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType, Dictionary<string, string> customDictionary);

        [OperationContract]
        DataSourceProviderType GetConfiguredDataSourceProviderType(Guid connectingClientGuid);

        [OperationContract]
        DataSourceUserAttributes GetConfiguredDataSourceUserAttributes(Guid connectingClientGuid);

        [OperationContract]
        bool TestState();
    }

    /// <summary>The download side of the file transfer contract (IUnifiedEMailSignatureFileTransfer).</summary>
    [ServiceContract(Name = "IUnifiedEMailSignatureFileTransfer", Namespace = "http://tempuri.org/")]
    public interface IFileTransferDouble
    {
        [OperationContract]
        EMailSignatureRemoteFileInfo DownloadFile(EMailSignatureDownloadRequest request);

        [OperationContract]
        long GetServerFileLength(EMailSignatureFile eMailSignatureFile);

        [OperationContract(IsOneWay = true)]
        void DownloadCompleted();

        [OperationContract]
        bool TestState();
    }

    /// <summary>
    /// Serves a fixed set of signatures and their files from memory on two localhost net.tcp ports
    /// (binary encoding over TCP, buffered, as the client binds), and records what
    /// the client subscribes with and reports.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public sealed class SignatureServiceDouble : ISignatureServiceDouble, IFileTransferDouble, IDisposable
    {
        private readonly ServiceHost _service;
        private readonly ServiceHost _fileTransfer;

        public readonly Guid ClientGuid = Guid.NewGuid();
        public readonly List<EMailSignature> Signatures = new List<EMailSignature>();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly List<UnifiedSignatureServiceClientInformation> Subscriptions = new List<UnifiedSignatureServiceClientInformation>();
        public readonly List<UnifiedSignatureServiceClientStatus> Statuses = new List<UnifiedSignatureServiceClientStatus>();
        public readonly List<List<UnifiedSignatureServiceClientEMailSignature>> States = new List<List<UnifiedSignatureServiceClientEMailSignature>>();
        public int GetEmailSignatureCalls;
        public IUnifiedSignatureServiceCallback Callback;

        public SignatureServiceDouble()
        {
            ServicePort = FreePort();
            FileTransferPort = FreePort();
            _service = new ServiceHost(this);
            _service.AddServiceEndpoint(typeof(ISignatureServiceDouble),
                new CustomBinding(new BinaryMessageEncodingBindingElement(), new TcpTransportBindingElement { MaxReceivedMessageSize = int.MaxValue }),
                string.Format("net.tcp://localhost:{0}/UnifiedSignaturesService", ServicePort));
            _service.Open();
            _fileTransfer = new ServiceHost(this);
            _fileTransfer.AddServiceEndpoint(typeof(IFileTransferDouble),
                new CustomBinding(new BinaryMessageEncodingBindingElement(), new TcpTransportBindingElement { MaxReceivedMessageSize = int.MaxValue, TransferMode = TransferMode.Buffered }),
                string.Format("net.tcp://localhost:{0}/UnifiedSignatureServiceFileTranfer", FileTransferPort));
            _fileTransfer.Open();
        }

        public int ServicePort { get; }

        public int FileTransferPort { get; }

        /// <summary>Adds a file to a signature, stored as the service names it: folder name_language, then the file.</summary>
        public void AddFile(EMailSignature signature, string fileName, UnifiedSignatureServiceEmailSignatureFileType type, bool subFolder, byte[] content)
        {
            var file = new EMailSignatureFile
            {
                EMailSignatureItemId = Guid.NewGuid(),
                EMailSignatureId = signature.EMailSignatureItemId,
                EMailSignatureName = signature.EMailSignatureName,
                EMailSignatureLanguageCode = signature.EMailSignatureLanguage.EMailSignatueLanguageCode,
                EMailSignatureFileName = fileName,
                EMailSignatureFileType = type,
                EMailSignatureIsSubFolder = subFolder,
                EMailSignatureFileLength = content.Length,
                EMailSignatureFileMd5Hash = LordeTro.Shared.Infrastructure.Helpers.General.GetFileMd5Hash(new MemoryStream(content))
            };
            signature.EMailSignatureFiles.Add(file);
            Files[RelativeName(file)] = content;
        }

        private static string RelativeName(EMailSignatureFile file)
        {
            var folder = file.EMailSignatureName + "_" + file.EMailSignatureLanguageCode;
            return file.EMailSignatureIsSubFolder ? Path.Combine(folder, folder, file.EMailSignatureFileName) : Path.Combine(folder, file.EMailSignatureFileName);
        }

        public UnifiedSignatureServiceClientInformation Subscribe(UnifiedSignatureServiceClientInformation information)
        {
            Subscriptions.Add(information);
            Callback = OperationContext.Current.GetCallbackChannel<IUnifiedSignatureServiceCallback>();
            information.UnifiedSignatureServiceClientInformationId = ClientGuid;
            return information;
        }

        public bool Unsubscribe() => true;

        public UnifiedSignatureServiceClientState GetUnifiedSignatureServiceClientState(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid) =>
            unifiedSignatureServiceClientGuid == ClientGuid ? UnifiedSignatureServiceClientState.Active : UnifiedSignatureServiceClientState.Unknown;

        public void SendUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, UnifiedSignatureServiceClientStatus status)
        {
            lock (Statuses) Statuses.Add(status);
        }

        public void SendUnifiedSignatureServiceClientState(Guid connectingClientGuid, UnifiedSignatureServiceClientState state, List<UnifiedSignatureServiceClientEMailSignature> signatures)
        {
            lock (States) States.Add(signatures);
        }

        public List<EMailSignature> GetEMailSignatures(Guid connectingClientGuid) => Signatures;

        public EMailSignature GetEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid)
        {
            GetEmailSignatureCalls++;
            return Signatures.FirstOrDefault(s => s.EMailSignatureItemId == eMailSignatureGuid);
        }

        /// <summary>The signature with its HTML file's placeholder filled in for the user.</summary>
        public EMailSignature GetEmailSignatureForUser(Guid connectingClientGuid, Guid eMailSignatureGuid, string userName, DataSourceProviderType type, Dictionary<string, string> customDictionary)
        {
            var signature = GetEmailSignature(connectingClientGuid, eMailSignatureGuid);
            var html = signature.EMailSignatureFiles.First(f => f.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.HtmlFile);
            signature.EMailSignatureUserHtml = System.Text.Encoding.UTF8.GetString(Files[RelativeName(html)]).Replace("[[DisplayName]]", userName);
            return signature;
        }

        public DataSourceProviderType GetConfiguredDataSourceProviderType(Guid connectingClientGuid) => DataSourceProviderType.CustomDictionary;

        public DataSourceUserAttributes GetConfiguredDataSourceUserAttributes(Guid connectingClientGuid) => new DataSourceUserAttributes();

        public bool TestState() => true;

        public EMailSignatureRemoteFileInfo DownloadFile(EMailSignatureDownloadRequest request)
        {
            var content = Files[request.EMailSignatureDownloadRequestParameters.DocumentFullName];
            var start = (int)request.EMailSignatureDownloadRequestStartByte;
            return new EMailSignatureRemoteFileInfo
            {
                EMailSignatureRemoteFileInfoParameters = request.EMailSignatureDownloadRequestParameters,
                EMailSignatureRemoteFileInfoClientInformation = request.EMailSignatureDownloadRequestClientInformation,
                EMailSignatureRemoteFileInfoStartByte = start,
                EMailSignatureRemoteFileInfoResponse = new EMailSignatureFileTransferOperationResponse
                {
                    EMailSignatureFileTransferOperationResponseResult = UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription()
                },
                EMailSignatureRemoteFileInfoFileByteStream = new MemoryStream(content, start, content.Length - start)
            };
        }

        public long GetServerFileLength(EMailSignatureFile eMailSignatureFile) =>
            Files.TryGetValue(RelativeName(eMailSignatureFile), out var content) ? content.Length : 0;

        public void DownloadCompleted()
        {
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            _service.Abort();
            _fileTransfer.Abort();
        }
    }
}
