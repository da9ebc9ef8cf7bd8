/*
 * Wraps a single DoNotEnrichConfig, which stays null until it is set.
 */
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class BannerAdditonalConfiguration
    {
        [DataMember]
        public DoNotEnrichConfig DoNotEnrich { get; set; }
    }
}
