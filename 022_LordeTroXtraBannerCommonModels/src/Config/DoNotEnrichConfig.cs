/*
 * Holds a site's "do not enrich" settings: the opt-out mode, the link text, a destination address,
 * two drop flags and the removal-portal details. Mode is serialized as an XML attribute, and the
 * ignored IsMode properties let callers treat the single mode as a set of exclusive booleans.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class DoNotEnrichConfig
    {
        public DoNotEnrichConfig()
            : this(false)
        {
        }

        /// <summary>
        /// useDefaultValues is ignored, so both constructors give the same values.
        /// </summary>
        public DoNotEnrichConfig(bool useDefaultValues)
        {
            Mode = DoNotEnrichType.None;

            LinkText = "Please do not enrich emails sent to me";

            DestinationEmailAddress = "";

            // DropMatchingMails starts as true and DropOtherMails as false.
            DropMatchingMails = true;

            DropOtherMails = false;
            RemovalPortalBaseUrl = "http://removal-portal.example/";
            RemovalPortalPassword = "";
            RemovalPortalSiteId = "";
        }

        [DataMember]
        [XmlAttribute("Mode")]
        public DoNotEnrichType Mode { get; set; }

        [DataMember]
        public string LinkText { get; set; }

        [DataMember]
        public string DestinationEmailAddress { get; set; }

        [DataMember]
        public bool DropMatchingMails { get; set; }

        [DataMember]
        public bool DropOtherMails { get; set; }

        [DataMember]
        public string RemovalPortalBaseUrl { get; set; }

        [DataMember]
        public string RemovalPortalSiteId { get; set; }

        [DataMember]
        public string RemovalPortalPassword { get; set; }

        /// <summary>
        /// Setting an IsMode flag to true switches Mode to that value. Setting it to false does
        /// nothing, so at most one flag reads true at a time.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsModeNone
        {
            get { return Mode == DoNotEnrichType.None; }
            set { if (value) Mode = DoNotEnrichType.None; }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsModeMailTo
        {
            get { return Mode == DoNotEnrichType.MailTo; }
            set { if (value) Mode = DoNotEnrichType.MailTo; }
        }

        [IgnoreDataMember]
        [XmlIgnore]
        public bool IsModeRemovalPortal
        {
            get { return Mode == DoNotEnrichType.RemovalPortal; }
            set { if (value) Mode = DoNotEnrichType.RemovalPortal; }
        }

     
    }
}
