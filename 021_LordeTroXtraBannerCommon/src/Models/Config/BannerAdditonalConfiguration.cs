using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class BannerAdditonalConfiguration
    {
        public BannerAdditonalConfiguration()
        {
        }

        [DataMember]
        public DoNotEnrichConfig DoNotEnrich { get; set; }

    }
}
