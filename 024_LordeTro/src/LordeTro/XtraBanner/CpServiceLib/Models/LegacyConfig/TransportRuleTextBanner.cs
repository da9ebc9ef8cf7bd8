using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
    /// <summary>
    /// Legacy text banner: a title and two lines of text.
    /// </summary>
    [DataContract]
    public class TransportRuleTextBanner : TransportRuleBanner
    {
        public override BannerType BannerType
        {
            get { return BannerType.Text; }
        }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Line1 { get; set; }

        [DataMember]
        public string Line2 { get; set; }
    }
}
