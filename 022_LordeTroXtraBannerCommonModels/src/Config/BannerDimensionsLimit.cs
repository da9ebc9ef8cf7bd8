/*
 * Describes the allowed width and height range of a banner image at one AbsolutePosition. All five
 * values are serialized as XML attributes and as data members.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class BannerDimensionsLimit
    {
        /// <summary>
        /// Leaves every value at zero and Position at its enum default, which is the state
        /// serializers start from.
        /// </summary>
        public BannerDimensionsLimit()
        {
        }

        /// <summary>
        /// The arguments come in the order position, maximum width, maximum height, minimum width,
        /// minimum height. Swapping a pair silently exchanges the bounds.
        /// </summary>
        public BannerDimensionsLimit(AbsolutePosition position, int maxWidth, int maxHeight, int minWidth, int minHeight)
        {
            Position = position;
            MaxWidth = maxWidth;
            MaxHeight = maxHeight;
            MinWidth = minWidth;
            MinHeight = minHeight;
        }

        [DataMember]
        [XmlAttribute("Position")]
        public AbsolutePosition Position { get; set; }

        [XmlAttribute("MaxWidth")]
        [DataMember]
        public int MaxWidth { get; set; }

        [DataMember]
        [XmlAttribute("MaxHeight")]
        public int MaxHeight { get; set; }

        [DataMember]
        [XmlAttribute("MinWidth")]
        public int MinWidth { get; set; }

        [DataMember]
        [XmlAttribute("MinHeight")]
        public int MinHeight { get; set; }
    }
}
