using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LordeTro.XtraBanner.Common.Models.Security;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class GlobalConfig
    {
        public GlobalConfig()
            : this(false)
        {
        }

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

        public int GetActiveSitesCount()
        {
            if (Sites == null) return 0;

            if ((Sites.Count(s => s.Status == SiteStatus.Enrich) == 1) && Sites.First(s => s.Status == SiteStatus.Enrich).IsDefault)
                return 0;

            return Sites.Count(s => s.Status == SiteStatus.Enrich);
        }
    }
}
