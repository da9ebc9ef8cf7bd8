using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LordeTro.XtraBanner.Common.Models.Campaigns;

namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
    /// <summary>
    /// Legacy campaign: a named, weighted set of banners.
    /// </summary>
    [DataContract]
    public class TransportRuleCampaign
    {
        public TransportRuleCampaign()
        {
            Id = Guid.NewGuid();
            Banners = new List<TransportRuleBanner>();
        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int RotationWeight { get; set; }

        [DataMember]
        public List<TransportRuleBanner> Banners { get; set; }

        /// <summary>
        /// The campaign of the current model, keeping this campaign's id.
        /// </summary>
        public Campaign ToCampaign()
        {
            return new Campaign
            {
                Id = Id,
                Name = Name,
                RotationWeight = RotationWeight,
                Banners = Banners.Select(b => b.ToBanner()).ToList()
            };
        }
    }
}
