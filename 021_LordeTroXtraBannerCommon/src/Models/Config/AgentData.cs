using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class AgentData
    {
        public AgentData()
            : this(false)
        {
        }

        public AgentData(bool useDefaultValues)
        {
            Sites = new List<Site>();
            SitesData = new List<AgentSiteData>();
        }

        [DataMember] public List<Site> Sites { get; set; }

        [DataMember] public List<AgentSiteData> SitesData { get; set; }
    }
}
