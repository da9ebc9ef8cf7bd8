/*
 * Groups everything configured for one site: image limits, do-not-enrich settings, directory
 * settings, signature service settings, excluded recipients, security settings and rules.
 * AgentSiteData reads its rules, exclusions and sub-configs to build agent data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Common.Models.Security;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class SiteConfig
    {
        public SiteConfig() : this(false) { }

        /// <summary>
        /// useDefaultValues is passed to every sub-configuration. ExcludedRecipients and Rules
        /// always start as empty lists.
        /// </summary>
        public SiteConfig(bool useDefaultValues)
        {
            BannerImageLimits = new BannerLimits(useDefaultValues);
            ExcludedRecipients = new List<ExcludedAddress>();
            
            DoNotEnrich = new DoNotEnrichConfig(useDefaultValues);

            DirectoryConfig = new DirectoryConfig(useDefaultValues);
            SignatureServiceConfig = new UnifiedSignatureServiceConfig(useDefaultValues);
            Security = new SiteSecurityConfiguration(useDefaultValues);
            Rules = new List<Rule>();
        }

        [DataMember]
        public BannerLimits BannerImageLimits { get; set; }

        [DataMember]
        public DoNotEnrichConfig DoNotEnrich { get; set; }

        [DataMember]
        public DirectoryConfig DirectoryConfig { get; set; }

        [DataMember]
        public UnifiedSignatureServiceConfig SignatureServiceConfig { get; set; }

        [DataMember]
        public List<ExcludedAddress> ExcludedRecipients { get; set; }

        [DataMember]
        public SiteSecurityConfiguration Security { get; set; }

        [DataMember]
        public List<Rule> Rules { get; set; }

        /// <summary>
        /// IsWorkgroup is a data member but is excluded from XML serialization, so it does not
        /// appear in XML output.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public bool IsWorkgroup { get; set; }
    }
}
