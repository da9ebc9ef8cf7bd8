using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.ComponentModel;

using System.IO;
using LordeTro.XtraBanner.Common.Models.FileIo;

namespace LordeTro.XtraBanner.MMC.ConfigurationPoint
{
    [DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName="RemoteFileInfo", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal class RemoteFileInfo
    {
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public string ErrorMessage;
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public RemoteFileParameters Parameters;
        
        [MessageHeader(Namespace="http://tempuri.org/")]
        public string SiteId;
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
        public System.IO.Stream FileByteStream;
        
        public RemoteFileInfo()
        {
        }
        
        public RemoteFileInfo(string ErrorMessage, RemoteFileParameters Parameters, string SiteId, System.IO.Stream FileByteStream)
        {
            this.ErrorMessage = ErrorMessage;
            this.Parameters = Parameters;
            this.SiteId = SiteId;
            this.FileByteStream = FileByteStream;
        }
    }
}
