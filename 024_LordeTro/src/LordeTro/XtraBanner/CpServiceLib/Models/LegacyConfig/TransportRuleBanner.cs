/*
 * Serves as the base for the legacy image and text banners, which are registered as known subtypes
 * for both XML and data-contract serialization. A banner stores a single AbsolutePosition and
 * derives separate vertical and horizontal components from it. ToBanner builds the matching newer
 * banner object from the subtype's own fields.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Campaigns;

namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
    [DataContract]
    [XmlInclude(typeof(TransportRuleImageBanner))]
    [KnownType(typeof(TransportRuleImageBanner))]
    [XmlInclude(typeof(TransportRuleTextBanner))]
    [KnownType(typeof(TransportRuleTextBanner))]
    [XmlType(TypeName = "RuleBanner")]
    public abstract class TransportRuleBanner
    {
        /// <summary>
        /// Each subtype reports its own kind, though ToBanner chooses its branch by runtime type
        /// rather than by this value.
        /// </summary>
        public abstract BannerType BannerType { get; }

        protected TransportRuleBanner()
        {
        }

        [DataMember]
        public string Link { get; set; }

        [DataMember]
        public AbsolutePosition AbsolutePosition { get; set; }

        [DataMember]
        [XmlAttribute("HidePoweredBy")]
        public bool HidePoweredBy { get; set; }

        /// <summary>
        /// Only the side positions give Middle, and any value not listed falls back to Top. For
        /// example, SideRight gives Middle here and Right horizontally.
        /// </summary>
        public VerticalPosition VerticalPosition
        {
            get
            {
                switch (this.AbsolutePosition)
                {
                    case AbsolutePosition.TopLeft:
                    case AbsolutePosition.TopCenter:
                    case AbsolutePosition.TopRight:
                        return VerticalPosition.Top;
                    case AbsolutePosition.BottomLeft:
                    case AbsolutePosition.BottomCenter:
                    case AbsolutePosition.BottomRight:
                        return VerticalPosition.Bottom;
                    case AbsolutePosition.SideLeft:
                    case AbsolutePosition.SideRight:
                        return VerticalPosition.Middle;
                    default:
                        return VerticalPosition.Top;
                }
            }
        }

        /// <summary>
        /// Center comes only from TopCenter and BottomCenter; values not listed fall back to Left.
        /// </summary>
        public HorizontalPosition HorizontalPosition
        {
            get
            {
                switch (this.AbsolutePosition)
                {
                    case AbsolutePosition.TopLeft:
                    case AbsolutePosition.BottomLeft:
                    case AbsolutePosition.SideLeft:
                        return HorizontalPosition.Left;
                    case AbsolutePosition.TopRight:
                    case AbsolutePosition.BottomRight:
                    case AbsolutePosition.SideRight:
                        return HorizontalPosition.Right;
                    case AbsolutePosition.BottomCenter:
                    case AbsolutePosition.TopCenter:
                        return HorizontalPosition.Center;
                    default:
                        return HorizontalPosition.Left;
                }
            }
        }

        /// <summary>
        /// Picks the target by runtime type: an image banner passes its file name and location, and
        /// any other instance is cast to the text subtype and passes its title and two lines.
        /// Position, link and the powered-by flag are passed in both cases.
        /// </summary>
        public BaseBanner ToBanner()
        {
            if (this is TransportRuleImageBanner)
            {
                var image = (TransportRuleImageBanner)this;
                return new ImageBanner(image.AbsolutePosition, image.FileName, image.FileLocation, image.Link, image.HidePoweredBy);
            }
            else
            {
                var text = (TransportRuleTextBanner)this;
                return new TextBanner(text.AbsolutePosition, text.Title, text.Line1, text.Line2, text.Link, text.HidePoweredBy);
            }
        }
    }
}
