using System.CodeDom.Compiler;
using System.ServiceModel;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.FileIO;

namespace LordeTro.UnifiedSignature.Client.UnifiedSignaturesFileTransferServiceReference
{
    [ServiceContract(ConfigurationName = "UnifiedSignaturesFileTransferServiceReference.IUnifiedEMailSignatureFileTransfer")]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    internal interface IUnifiedEMailSignatureFileTransfer
    {
        [OperationContract(Action = "http://tempuri.org/IUnifiedEMailSignatureFileTransfer/UploadFile", ReplyAction = "http://tempuri.org/IUnifiedEMailSignatureFileTransfer/UploadFileResponse")]
        EMailSignatureFileTransferOperationResponse UploadFile(EMailSignatureRemoteFileInfo request);
        
        [OperationContract(Action = "http://tempuri.org/IUnifiedEMailSignatureFileTransfer/DownloadFile", ReplyAction = "http://tempuri.org/IUnifiedEMailSignatureFileTransfer/DownloadFileResponse")]
        EMailSignatureRemoteFileInfo DownloadFile(EMailSignatureDownloadRequest request);
        
        [OperationContract(Action = "http://tempuri.org/IUnifiedEMailSignatureFileTransfer/GetServerFileLength", ReplyAction = "http://tempuri.org/IUnifiedEMailSignatureFileTransfer/GetServerFileLengthResponse")]
        long GetServerFileLength(EMailSignatureFile eMailSignatureFile);

        [OperationContract(Action = "http://tempuri.org/IUnifiedEMailSignatureFileTransfer/DownloadCompleted", IsOneWay = true)]
        void DownloadCompleted();
        
        [OperationContract(Action = "http://tempuri.org/IUnifiedEMailSignatureFileTransfer/TestState", ReplyAction = "http://tempuri.org/IUnifiedEMailSignatureFileTransfer/TestStateResponse")]
        bool TestState();
    }
}
