/*
 * Holds the installation-wide settings: the list of sites, the workgroup flag, analytics settings
 * and security settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LordeTro.XtraBanner.Common.Models.Security;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class GlobalConfig
    {
        public GlobalConfig(): this(false) { }
        /// <summary>
        /// The flag is passed on to the analytics and security configurations, and Sites always
        /// starts empty.
        /// </summary>
        public GlobalConfig(bool useDefaultValues)
        {
            Sites = new List<Site>();
            IsWorkgroup = false;
            Analytics = new AnalyticsConfiguration(useDefaultValues);
            Security = new GlobalSecurityConfiguration(useDefaultValues);
        }

        [DataMember]
        public List<Site> Sites { get; set; }

        [DataMember]
        public bool IsWorkgroup { get; set; }

        [DataMember]
        public AnalyticsConfiguration Analytics { get; set; }

        [DataMember]
        public GlobalSecurityConfiguration Security { get; set; }

       
        /// <summary>
        /// Counts the sites whose Status is Enrich, but returns 0 when the only such site is the
        /// default site. For example, a default site plus two other sites in Enrich gives 3, while
        /// the default site alone gives 0. A null Sites list also gives 0.
        /// </summary>
        public int GetActiveSitesCount()
        {
            if (Sites == null)
            {
                return 0;
            }
            if (Sites.Count(s => s.Status == SiteStatus.Enrich) == 1)
            {
                if (Sites.First(s => s.Status == SiteStatus.Enrich).IsDefault)
                {
                    return 0;
                }
            }
            return Sites.Count(s => s.Status == SiteStatus.Enrich);
        }
    }
}
