using System.ServiceModel;
using LordeTro.XtraBanner.Common;

namespace LordeTro.XtraBanner.CpServiceLib
{
    /// <summary>
    /// Asks for one banner image of a site, as displayed at the given position.
    /// </summary>
    [MessageContract(WrapperName = "DownloadRequest", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class DownloadRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string FileName;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
        public AbsolutePosition ImagePosition;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
        public string SiteId;
    }
}
