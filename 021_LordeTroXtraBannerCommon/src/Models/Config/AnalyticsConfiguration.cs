using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class AnalyticsConfiguration
    {
        public AnalyticsConfiguration()
            : this(false)
        {
        }

        public AnalyticsConfiguration(bool useDefaultValues)
        {
            FetchInterval = 15;
            DaysBack = 7;
        }

        [DataMember] public int FetchInterval { get; set; }

        [DataMember] public int DaysBack { get; set; }
    }
}
