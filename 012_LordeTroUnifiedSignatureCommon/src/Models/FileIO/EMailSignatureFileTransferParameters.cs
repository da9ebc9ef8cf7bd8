using System;
using System.Runtime.Serialization;

namespace LordeTro.UnifiedSignature.Common.Models.FileIO
{
    /// <summary>
    /// Which file a transfer is about and how the service treats it: the file's full name on the
    /// server, its length, the signature (workspace) and file version it belongs to, and the
    /// client-side flags the service echoes back.
    /// </summary>
    [DataContract]
    public class EMailSignatureFileTransferParameters
    {
        [DataMember]
        public string DocumentFullName { get; set; }

        [DataMember]
        public long RemoteFileLength { get; set; }

        [DataMember]
        public Guid EMailSignatureDocumentWorkspaceGUID { get; set; }

        [DataMember]
        public Guid EMailSignatureDocumentVersionGUID { get; set; }

        [DataMember]
        public bool RequestAdministrativeAlertData { get; set; }

        [DataMember]
        public bool IsControlledEMailSignatureDocumentClientAccess { get; set; }

        [DataMember]
        public bool CloseAfterFileDownload { get; set; }
    }

    /// <summary>The client asking for a transfer.</summary>
    [DataContract]
    public class EMailSignatureFileTransferClientInformation
    {
        [DataMember]
        public Guid ClientGUID { get; set; }
    }

    /// <summary>The outcome of a transfer, as the text of an operation status or an error message.</summary>
    [DataContract]
    public class EMailSignatureFileTransferOperationResponse
    {
        [DataMember]
        public string EMailSignatureFileTransferOperationResponseResult { get; set; }
    }
}
