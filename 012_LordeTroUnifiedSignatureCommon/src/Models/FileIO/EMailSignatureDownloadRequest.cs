using System;
using System.ServiceModel;

namespace LordeTro.UnifiedSignature.Common.Models.FileIO
{
    /// <summary>
    /// A request for a file's content, from StartByte on when a transfer is resumed; the reply is
    /// an EMailSignatureRemoteFileInfo.
    /// </summary>
    [MessageContract]
    public class EMailSignatureDownloadRequest
    {
        [MessageBodyMember(Order = 1)]
        public EMailSignatureFileTransferParameters EMailSignatureDownloadRequestParameters { get; set; }

        [MessageBodyMember(Order = 2)]
        public EMailSignatureFileTransferClientInformation EMailSignatureDownloadRequestClientInformation { get; set; }

        [MessageBodyMember(Order = 3)]
        public long EMailSignatureDownloadRequestStartByte { get; set; }

        /// <summary>Whether the request names a file and a client and starts at a valid byte.</summary>
        public bool HasEMailSignatureDownloadRequestIntegrity()
        {
            return EMailSignatureDownloadRequestParameters != null
                   && !string.IsNullOrWhiteSpace(EMailSignatureDownloadRequestParameters.DocumentFullName)
                   && EMailSignatureDownloadRequestClientInformation != null
                   && EMailSignatureDownloadRequestClientInformation.ClientGUID != Guid.Empty
                   && EMailSignatureDownloadRequestStartByte >= 0;
        }
    }
}
