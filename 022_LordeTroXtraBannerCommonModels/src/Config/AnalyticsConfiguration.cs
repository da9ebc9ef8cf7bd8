/*
 * Holds the analytics fetch settings, FetchInterval and DaysBack, as a data contract.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class AnalyticsConfiguration
    {
        public AnalyticsConfiguration() : this(false) { }

        /// <summary>
        /// useDefaultValues is ignored, so both constructors give FetchInterval 15 and DaysBack 7.
        /// </summary>
        public AnalyticsConfiguration(bool useDefaultValues)
        {
            FetchInterval = 15;
            DaysBack = 7;
        }

        [DataMember]
        public int FetchInterval { get; set; }

        [DataMember]
        public int DaysBack { get; set; }
    }
}
