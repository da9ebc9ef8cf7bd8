using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
    /// <summary>
    /// Legacy image banner: the image file and where it was kept.
    /// </summary>
    [DataContract]
    public class TransportRuleImageBanner : TransportRuleBanner
    {
        public override BannerType BannerType
        {
            get { return BannerType.Image; }
        }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string FileLocation { get; set; }
    }
}
