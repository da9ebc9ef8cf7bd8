using System;
using System.IO;
using System.ServiceModel;
using LordeTro.XtraBanner.Common.Models.FileIo;

namespace LordeTro.XtraBanner.CpServiceLib
{
    /// <summary>
    /// A banner image on the wire: the stream is the only body member, everything else travels as
    /// headers. Parameters is set from the start, so the service can fill in its fields.
    /// </summary>
    [MessageContract(WrapperName = "RemoteFileInfo", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class RemoteFileInfo : IDisposable
    {
        [MessageHeader(Namespace = "http://tempuri.org/")]
        public string ErrorMessage;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Stream FileByteStream;

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public RemoteFileParameters Parameters = new RemoteFileParameters();

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public string SiteId;

        public void Dispose()
        {
            if (FileByteStream != null)
            {
                FileByteStream.Close();
                FileByteStream = null;
            }
        }
    }
}
