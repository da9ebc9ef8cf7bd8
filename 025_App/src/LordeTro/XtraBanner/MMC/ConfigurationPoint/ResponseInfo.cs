using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.ComponentModel;

using LordeTro.XtraBanner.Common.Models.FileIo;

namespace LordeTro.XtraBanner.MMC.ConfigurationPoint
{
    [DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName="ResponseInfo", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal class ResponseInfo
    {
        
        [MessageBodyMember(Namespace="http://tempuri.org/", Order=0)]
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
