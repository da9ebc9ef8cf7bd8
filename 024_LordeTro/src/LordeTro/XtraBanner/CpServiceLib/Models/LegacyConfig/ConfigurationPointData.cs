using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LordeTro.XtraBanner.Common.Models.Config;

namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
    /// <summary>
    /// Root of the legacy (single-site) configuration file: its rules and security groups, turned
    /// into the global configuration (security) and the configuration of one site (rules and
    /// security) of the current model.
    /// </summary>
    [DataContract]
    public class ConfigurationPointData
    {
        public ConfigurationPointData()
        {
            Rules = new List<TransportRule>();
            SecurityGroups = new List<SecurityGroup>();
        }

        [DataMember]
        public List<TransportRule> Rules { get; set; }

        [DataMember]
        public List<SecurityGroup> SecurityGroups { get; set; }

        /// <summary>
        /// Default global configuration whose security groups are the legacy groups, when the file
        /// has any.
        /// </summary>
        public GlobalConfig ToGlobalConfig()
        {
            var globalConfig = new GlobalConfig(true);
            if (SecurityGroups.Any())
                globalConfig.Security.Groups = SecurityGroups.Select(g => g.ToGlobalSecurityGroup()).ToList();
            return globalConfig;
        }

        /// <summary>
        /// Default site configuration holding the legacy rules and, when the file has any, the legacy
        /// security groups.
        /// </summary>
        public SiteConfig ToSiteConfig()
        {
            var siteConfig = new SiteConfig(true);
            siteConfig.Rules = Rules.Select(r => r.ToRule()).ToList();
            if (SecurityGroups.Any())
                siteConfig.Security.Groups = SecurityGroups.Select(g => g.ToSiteSecurityGroup()).ToList();
            return siteConfig;
        }
    }
}
