using System.ServiceModel;

namespace LordeTro.XtraBanner.CpServiceLib
{
    /// <summary>
    /// Answer to an upload: empty, or why the stored image does not fit the site's limits.
    /// </summary>
    [MessageContract(WrapperName = "ResponseInfo", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ResponseInfo
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string ErrorMessage;
    }
}
