#region

using System.ComponentModel;
using System.IO;
using System.ServiceModel;

#endregion

namespace LordeTro.XtraBanner.Agent.ConfigurationPoint
{   
#region Message Contracts
        [MessageContract(WrapperName = "RemoteFileInfo", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
        [System.Diagnostics.DebuggerStepThrough()]
        class RemoteFileInfo
        {

            [MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
            public string ErrorMessage;

            [MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
            public LordeTro.XtraBanner.Common.Models.FileIo.RemoteFileParameters Parameters;

            [MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
            public string SiteId;

            [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
            public System.IO.Stream FileByteStream;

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

        [MessageContract(WrapperName = "ResponseInfo", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
        [System.Diagnostics.DebuggerStepThrough()]
        [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        class ResponseInfo
        {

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
#endregion //Message Contracts
}
