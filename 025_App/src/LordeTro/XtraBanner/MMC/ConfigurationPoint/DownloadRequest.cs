using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using LordeTro.XtraBanner.Common;
using System.ComponentModel;


namespace LordeTro.XtraBanner.MMC.ConfigurationPoint
{
    [DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName="DownloadRequest", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal class DownloadRequest
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public string FileName;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=1)]
        public AbsolutePosition ImagePosition;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=2)]
        public string SiteId;
        
        public DownloadRequest()
        {
        }
        
        public DownloadRequest(string FileName, AbsolutePosition ImagePosition, string SiteId)
        {
            this.FileName = FileName;
            this.ImagePosition = ImagePosition;
            this.SiteId = SiteId;
        }
    }
}
