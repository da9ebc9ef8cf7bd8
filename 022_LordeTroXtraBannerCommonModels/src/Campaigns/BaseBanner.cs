using System;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Campaigns
{
    /// <summary>
    /// One banner of a campaign, placed at one of the eight positions around the message body.
    /// </summary>
    [DataContract]
    [KnownType("GetKnownTypes")]
    public abstract class BaseBanner
    {
        [DataMember]
        public string Link { get; set; }

        [DataMember]
        [XmlAttribute("AbsolutePosition")]
        public AbsolutePosition AbsolutePosition { get; set; }

        [DataMember]
        [XmlAttribute("HidePoweredBy")]
        public bool HidePoweredBy { get; set; }

        /// <summary>
        /// Derived from AbsolutePosition: the side positions are Middle.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public VerticalPosition VerticalPosition
        {
            get
            {
                switch (AbsolutePosition)
                {
                    case AbsolutePosition.SideLeft:
                    case AbsolutePosition.SideRight:
                        return VerticalPosition.Middle;
                    case AbsolutePosition.BottomLeft:
                    case AbsolutePosition.BottomCenter:
                    case AbsolutePosition.BottomRight:
                        return VerticalPosition.Bottom;
                    default:
                        return VerticalPosition.Top;
                }
            }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public HorizontalPosition HorizontalPosition
        {
            get
            {
                switch (AbsolutePosition)
                {
                    case AbsolutePosition.TopCenter:
                    case AbsolutePosition.BottomCenter:
                        return HorizontalPosition.Center;
                    case AbsolutePosition.TopRight:
                    case AbsolutePosition.SideRight:
                    case AbsolutePosition.BottomRight:
                        return HorizontalPosition.Right;
                    default:
                        return HorizontalPosition.Left;
                }
            }
        }

        /// <summary>
        /// HTML of this banner. doNotEnrich is an opt-out link to show under it (null for none).
        /// </summary>
        public abstract string GetHtml(bool isPreview, Guid campaignId, string campaignName, bool analyticsEnabled, string doNotEnrich);

        /// <summary>
        /// The banner's link, tagged for analytics with utm_campaign=XtraBanner-&lt;campaign id&gt;,
        /// the name the analytics fetcher maps clicks back to a campaign by.
        /// </summary>
        protected string GetTrackedLink(Guid campaignId, bool analyticsEnabled)
        {
            if (string.IsNullOrEmpty(Link) || !analyticsEnabled)
                return Link;

            var separator = Link.Contains("?") ? "&" : "?";
            return string.Format("{0}{1}utm_source=XtraBanner&utm_medium=email&utm_campaign=XtraBanner-{2:N}", Link, separator, campaignId);
        }

        /// <summary>
        /// Wraps the content in the (tracked) link, then adds the powered-by line unless hidden and
        /// the opt-out link.
        /// </summary>
        protected string WrapContent(string content, Guid campaignId, bool analyticsEnabled, string doNotEnrich)
        {
            var link = GetTrackedLink(campaignId, analyticsEnabled);
            var html = string.IsNullOrEmpty(link)
                ? content
                : string.Format("<a href=\"{0}\" style=\"text-decoration:none\">{1}</a>", WebUtility.HtmlEncode(link), content);

            var footer = HidePoweredBy ? "" : "Powered by XtraBanner";
            if (!string.IsNullOrEmpty(doNotEnrich))
                footer = footer.Length == 0 ? doNotEnrich : footer + " | " + doNotEnrich;
            if (footer.Length > 0)
                html += "<div style=\"font-size:8pt; color:#808080\">" + footer + "</div>";
            return html;
        }

        /// <summary>
        /// Registers every banner kind in this assembly as a known type, so banners deserialize
        /// through a BaseBanner reference (the same way as BaseCondition).
        /// </summary>
        public static Type[] GetKnownTypes()
        {
            var thisType = typeof(BaseBanner);
            return thisType.Assembly.GetTypes().Where(t => t.IsSubclassOf(thisType)).ToArray();
        }
    }
}
