using System;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Campaigns
{
    /// <summary>
    /// A text banner: a bold title over two lines of text.
    /// </summary>
    [DataContract]
    public class TextBanner : BaseBanner
    {
        public TextBanner()
        {
        }

        public TextBanner(AbsolutePosition absolutePosition, string title, string line1, string line2, string link, bool hidePoweredBy)
        {
            AbsolutePosition = absolutePosition;
            Title = title;
            Line1 = line1;
            Line2 = line2;
            Link = link;
            HidePoweredBy = hidePoweredBy;
        }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Line1 { get; set; }

        [DataMember]
        public string Line2 { get; set; }

        /// <summary>
        /// Empty lines are left out; the text is HTML-encoded.
        /// </summary>
        public override string GetHtml(bool isPreview, Guid campaignId, string campaignName, bool analyticsEnabled, string doNotEnrich)
        {
            var text = new StringBuilder();
            if (!string.IsNullOrEmpty(Title))
                text.AppendFormat("<div style=\"font-weight:bold\">{0}</div>", WebUtility.HtmlEncode(Title));
            if (!string.IsNullOrEmpty(Line1))
                text.AppendFormat("<div>{0}</div>", WebUtility.HtmlEncode(Line1));
            if (!string.IsNullOrEmpty(Line2))
                text.AppendFormat("<div>{0}</div>", WebUtility.HtmlEncode(Line2));
            return WrapContent(text.ToString(), campaignId, analyticsEnabled, doNotEnrich);
        }
    }
}
