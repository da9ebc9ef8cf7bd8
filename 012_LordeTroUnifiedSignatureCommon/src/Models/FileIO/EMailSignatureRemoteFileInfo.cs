using System;
using System.IO;
using System.ServiceModel;

namespace LordeTro.UnifiedSignature.Common.Models.FileIO
{
    /// <summary>
    /// A file travelling as a stream (upload request, download reply): the description in the
    /// headers, the content in the body, starting at StartByte when a transfer is resumed.
    /// </summary>
    [MessageContract]
    public class EMailSignatureRemoteFileInfo : IDisposable
    {
        [MessageHeader(MustUnderstand = true)]
        public EMailSignatureFileTransferParameters EMailSignatureRemoteFileInfoParameters { get; set; }

        [MessageHeader(MustUnderstand = true)]
        public EMailSignatureFileTransferClientInformation EMailSignatureRemoteFileInfoClientInformation { get; set; }

        [MessageHeader(MustUnderstand = true)]
        public long EMailSignatureRemoteFileInfoStartByte { get; set; }

        [MessageHeader(MustUnderstand = true)]
        public EMailSignatureFileTransferOperationResponse EMailSignatureRemoteFileInfoResponse { get; set; }

        [MessageBodyMember(Order = 1)]
        public Stream EMailSignatureRemoteFileInfoFileByteStream { get; set; }

        /// <summary>
        /// Whether the message names a file and a client, carries content, and resumes at a byte
        /// within the file.
        /// </summary>
        public bool HasEMailSignatureRemoteFileInfoIntegrity()
        {
            var parameters = EMailSignatureRemoteFileInfoParameters;
            return parameters != null
                   && !string.IsNullOrWhiteSpace(parameters.DocumentFullName)
                   && EMailSignatureRemoteFileInfoClientInformation != null
                   && EMailSignatureRemoteFileInfoClientInformation.ClientGUID != Guid.Empty
                   && EMailSignatureRemoteFileInfoFileByteStream != null
                   && EMailSignatureRemoteFileInfoStartByte >= 0
                   && EMailSignatureRemoteFileInfoStartByte <= parameters.RemoteFileLength;
        }

        public void Dispose()
        {
            if (EMailSignatureRemoteFileInfoFileByteStream != null)
            {
                EMailSignatureRemoteFileInfoFileByteStream.Dispose();
                EMailSignatureRemoteFileInfoFileByteStream = null;
            }
        }
    }
}
