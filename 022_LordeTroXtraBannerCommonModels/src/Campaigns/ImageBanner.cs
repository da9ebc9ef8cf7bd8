using System;
using System.Net;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Campaigns
{
    /// <summary>
    /// An image banner. FileName is the image's name in the service's image store (and the
    /// content id of its attachment in mail); FileLocation is the local file shown in previews.
    /// </summary>
    [DataContract]
    public class ImageBanner : BaseBanner
    {
        public ImageBanner()
        {
        }

        public ImageBanner(AbsolutePosition absolutePosition, string fileName, string fileLocation, string link, bool hidePoweredBy)
        {
            AbsolutePosition = absolutePosition;
            FileName = fileName;
            FileLocation = fileLocation;
            Link = link;
            HidePoweredBy = hidePoweredBy;
        }

        [DataMember]
        [XmlAttribute("FileName")]
        public string FileName { get; set; }

        [DataMember]
        [XmlAttribute("FileLocation")]
        public string FileLocation { get; set; }

        /// <summary>
        /// In mail the image is referenced as cid:FileName, which the agent renames to the
        /// attachment it adds; a preview shows FileLocation instead when it is set.
        /// </summary>
        public override string GetHtml(bool isPreview, Guid campaignId, string campaignName, bool analyticsEnabled, string doNotEnrich)
        {
            var source = isPreview
                ? (string.IsNullOrEmpty(FileLocation) ? FileName : FileLocation)
                : "cid:" + FileName;
            var image = string.Format("<img src=\"{0}\" alt=\"{1}\" border=\"0\" />",
                WebUtility.HtmlEncode(source), WebUtility.HtmlEncode(campaignName ?? ""));
            return WrapContent(image, campaignId, analyticsEnabled, doNotEnrich);
        }
    }
}
