using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using LordeTro.XtraBanner.Common.Models.Config;

namespace LordeTro.XtraBanner.Common.Models.Campaigns
{
    /// <summary>
    /// A set of banners shown together. A rule's campaigns rotate by RotationWeight; a campaign
    /// with weight 0 is never chosen.
    /// </summary>
    [DataContract]
    public class Campaign
    {
        /// <summary>
        /// Class of the empty span the agent inserts where the body ends (before quoted text).
        /// </summary>
        public const string EndOfBodyClass = "end-of-body";

        /// <summary>
        /// Subject of the opt-out mail; {0} is the site id. The agent looks for it in incoming mail.
        /// </summary>
        public const string DoNotEnrichSubjectFormat = "[Removal Code: DNE42{0}]";

        public Campaign()
        {
            Id = Guid.NewGuid();
            RotationWeight = 1;
            CampaignType = CampaignType.Banner;
            Banners = new List<BaseBanner>();
        }

        [DataMember]
        [XmlAttribute("Id")]
        public Guid Id { get; set; }

        [DataMember]
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [DataMember]
        [XmlAttribute("RotationWeight")]
        public int RotationWeight { get; set; }

        [DataMember]
        [XmlAttribute("CampaignType")]
        public CampaignType CampaignType { get; set; }

        [DataMember]
        public List<BaseBanner> Banners { get; set; }

        /// <summary>
        /// Places the banners in the message HTML: the top row right after &lt;body&gt;, the side
        /// banners in columns beside the body, and the bottom row where the body ends (the
        /// end-of-body mark, else &lt;/body&gt;, else the end). The opt-out link of doNotEnrich goes
        /// under the last banner. Links are tagged for analytics only outside previews and for a
        /// real campaign id.
        /// </summary>
        public string GetHtml(string html, Guid id, bool isPreview, DoNotEnrichConfig doNotEnrich, string sender, string siteId)
        {
            html = html ?? string.Empty;
            var bodyStart = CommonFunctions.FindHtmlTagEnd(html, "body");
            if (bodyStart < 0)
                bodyStart = 0;
            var bodyEnd = CommonFunctions.FindHtmlTagStart(html, "span", EndOfBodyClass);
            if (bodyEnd < bodyStart)
                bodyEnd = CommonFunctions.FindHtmlTagStart(html, "/body");
            if (bodyEnd < bodyStart)
                bodyEnd = html.Length;

            var banners = (Banners ?? new List<BaseBanner>()).Where(b => b != null)
                .OrderBy(b => b.VerticalPosition).ThenBy(b => b.HorizontalPosition).ToList();
            var last = banners.LastOrDefault();
            var dneLink = GetDoNotEnrichLink(doNotEnrich, sender, siteId);
            var analyticsEnabled = !isPreview && id != Guid.Empty;
            Func<IEnumerable<BaseBanner>, string> render = list => string.Concat(list.Select(b =>
                b.GetHtml(isPreview, id, Name, analyticsEnabled, b == last ? dneLink : null)).ToArray());

            var content = html.Substring(bodyStart, bodyEnd - bodyStart);
            var side = banners.Where(b => b.VerticalPosition == VerticalPosition.Middle).ToList();
            if (side.Any())
            {
                content = string.Format(
                    "<table style=\"width:100%; border-collapse:collapse\"><tr><td style=\"vertical-align:top\">{0}</td>" +
                    "<td style=\"width:98%; padding:0 10px; vertical-align:top\">{1}</td><td style=\"vertical-align:top\">{2}</td></tr></table>",
                    render(side.Where(b => b.HorizontalPosition == HorizontalPosition.Left)), content,
                    render(side.Where(b => b.HorizontalPosition == HorizontalPosition.Right)));
            }

            var result = new StringBuilder(html.Substring(0, bodyStart));
            result.Append(GetRowHtml(banners.Where(b => b.VerticalPosition == VerticalPosition.Top), render));
            result.Append(content);
            result.Append(GetRowHtml(banners.Where(b => b.VerticalPosition == VerticalPosition.Bottom), render));
            result.Append(html.Substring(bodyEnd));
            return result.ToString();
        }

        /// <summary>
        /// A full-width row of left, center and right cells; empty when the row has no banners.
        /// </summary>
        private static string GetRowHtml(IEnumerable<BaseBanner> row, Func<IEnumerable<BaseBanner>, string> render)
        {
            var banners = row.ToList();
            if (!banners.Any())
                return string.Empty;

            var html = new StringBuilder("<table style=\"width:100%; border-collapse:collapse\"><tr>");
            foreach (var position in new[] { HorizontalPosition.Left, HorizontalPosition.Center, HorizontalPosition.Right })
            {
                html.AppendFormat("<td style=\"text-align:{0}; vertical-align:top\">{1}</td>",
                    position.ToString().ToLower(), render(banners.Where(b => b.HorizontalPosition == position)));
            }
            html.Append("</tr></table>");
            return html.ToString();
        }

        /// <summary>
        /// MailTo: a mail to the opt-out address whose subject carries the site id. RemovalPortal:
        /// the portal page with the portal's site id and the sender. None: no link.
        /// </summary>
        private static string GetDoNotEnrichLink(DoNotEnrichConfig doNotEnrich, string sender, string siteId)
        {
            if (doNotEnrich == null)
                return null;

            string href;
            switch (doNotEnrich.Mode)
            {
                case DoNotEnrichType.MailTo:
                    href = string.Format("mailto:{0}?subject={1}", doNotEnrich.DestinationEmailAddress,
                        Uri.EscapeDataString(string.Format(DoNotEnrichSubjectFormat, siteId)));
                    break;
                case DoNotEnrichType.RemovalPortal:
                    href = string.Format("{0}?site={1}&sender={2}", doNotEnrich.RemovalPortalBaseUrl,
                        Uri.EscapeDataString(doNotEnrich.RemovalPortalSiteId ?? ""), Uri.EscapeDataString(sender ?? ""));
                    break;
                default:
                    return null;
            }
            return string.Format("<a href=\"{0}\">{1}</a>", WebUtility.HtmlEncode(href), WebUtility.HtmlEncode(doNotEnrich.LinkText ?? ""));
        }
    }
}
