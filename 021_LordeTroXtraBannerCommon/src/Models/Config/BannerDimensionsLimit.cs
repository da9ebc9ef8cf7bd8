using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class BannerDimensionsLimit
    {
        public BannerDimensionsLimit()
        {
        }

        public BannerDimensionsLimit(AbsolutePosition position, int maxWidth, int maxHeight, int minWidth,
            int minHeight)
        {
            Position = position;
            MaxWidth = maxWidth;
            MaxHeight = maxHeight;
            MinWidth = minWidth;
            MinHeight = minHeight;
        }

        [XmlAttribute(AttributeName = "Position"), DataMember]
        public AbsolutePosition Position { get; set; }

        [XmlAttribute(AttributeName = "MaxWidth"), DataMember]
        public int MaxWidth { get; set; }

        [XmlAttribute(AttributeName = "MaxHeight"), DataMember]
        public int MaxHeight { get; set; }

        [XmlAttribute(AttributeName = "MinWidth"), DataMember]
        public int MinWidth { get; set; }

        [XmlAttribute(AttributeName = "MinHeight"), DataMember]
        public int MinHeight { get; set; }
    }
}
