/*
 * Defines the WCF message contracts the configuration point exchanges. There is a download request
 * naming a file, an image position and a site, and a reply that carries file content as a stream
 * with its metadata in headers. A second reply holds only an error message. Each contract is
 * wrapped in an element named after it, in one shared XML namespace.
 */
using System.ComponentModel;
using System.ServiceModel;
using LordeTro.XtraBanner.Common;

namespace LordeTro.XtraBanner.CpServiceHost.ConfigurationPoint
{
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "DownloadRequest", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class DownloadRequest
    {
        /// <summary>
        /// The Order values fix the sequence of body elements inside the wrapper, so changing them
        /// changes the wire format that peers expect.
        /// </summary>
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string FileName;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public AbsolutePosition ImagePosition;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public string SiteId;

        public DownloadRequest()
        {
        }

        /// <summary>
        /// The parameter names equal the field names, so the this qualifier is needed or the
        /// assignments would target the parameters.
        /// </summary>
        public DownloadRequest(string FileName, AbsolutePosition ImagePosition, string SiteId)
        {
            this.FileName = FileName;
            this.ImagePosition = ImagePosition;
            this.SiteId = SiteId;
        }
    }
}
namespace LordeTro.XtraBanner.CpServiceHost.ConfigurationPoint
{
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "RemoteFileInfo", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class RemoteFileInfo
    {
        /// <summary>
        /// ErrorMessage, Parameters and SiteId travel as SOAP headers so that the stream stays the
        /// only body member, which WCF requires for a streamed body.
        /// </summary>
        [MessageHeader(Namespace = "http://tempuri.org/")]
        public string ErrorMessage;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public System.IO.Stream FileByteStream;

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public LordeTro.XtraBanner.Common.Models.FileIo.RemoteFileParameters Parameters;

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public string SiteId;

        public RemoteFileInfo()
        {
        }

        public RemoteFileInfo(string ErrorMessage, LordeTro.XtraBanner.Common.Models.FileIo.RemoteFileParameters Parameters, string SiteId, System.IO.Stream FileByteStream)
        {
            this.ErrorMessage = ErrorMessage;
            this.Parameters = Parameters;
            this.SiteId = SiteId;
            this.FileByteStream = FileByteStream;
        }
    }
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "ResponseInfo", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class ResponseInfo
    {
        /// <summary>
        /// Unlike in RemoteFileInfo, the error text here is a body element rather than a header.
        /// </summary>
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string ErrorMessage;

        public ResponseInfo()
        {
        }

        public ResponseInfo(string ErrorMessage)
        {
            this.ErrorMessage = ErrorMessage;
        }
    }
}
