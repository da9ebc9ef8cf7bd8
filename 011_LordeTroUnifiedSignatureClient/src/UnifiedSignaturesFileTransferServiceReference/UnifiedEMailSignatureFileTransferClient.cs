namespace LordeTro.UnifiedSignature.Client.UnifiedSignaturesFileTransferServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class UnifiedEMailSignatureFileTransferClient : System.ServiceModel.ClientBase<LordeTro.UnifiedSignature.Client.UnifiedSignaturesFileTransferServiceReference.IUnifiedEMailSignatureFileTransfer>, LordeTro.UnifiedSignature.Client.UnifiedSignaturesFileTransferServiceReference.IUnifiedEMailSignatureFileTransfer {
        
        public UnifiedEMailSignatureFileTransferClient() {
        }
        
        public UnifiedEMailSignatureFileTransferClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public UnifiedEMailSignatureFileTransferClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UnifiedEMailSignatureFileTransferClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UnifiedEMailSignatureFileTransferClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public LordeTro.UnifiedSignature.Common.Models.FileIO.EMailSignatureFileTransferOperationResponse UploadFile(LordeTro.UnifiedSignature.Common.Models.FileIO.EMailSignatureRemoteFileInfo request) {
            return base.Channel.UploadFile(request);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.FileIO.EMailSignatureRemoteFileInfo DownloadFile(LordeTro.UnifiedSignature.Common.Models.FileIO.EMailSignatureDownloadRequest request) {
            return base.Channel.DownloadFile(request);
        }
        
        public long GetServerFileLength(LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignatureFile eMailSignatureFile) {
            return base.Channel.GetServerFileLength(eMailSignatureFile);
        }
        
        public void DownloadCompleted() {
            base.Channel.DownloadCompleted();
        }
        
        public bool TestState() {
            return base.Channel.TestState();
        }
    }
}
