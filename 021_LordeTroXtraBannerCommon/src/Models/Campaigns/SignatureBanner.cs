using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Campaigns
{
    [DataContract]
    [XmlType(TypeName = "SignatureBanner")]
    public class SignatureBanner : BaseBanner
    {
        public SignatureBanner()
        {
            SignatureImages = new List<string>();
            SignatureImageHashes = new List<string>();
            HidePoweredBy = true;
        }

        public SignatureBanner(Guid signatureBannerId, string htmlContent, AbsolutePosition absolutePosition,
            bool applyToNewEmails = true, bool applyToRepliesAndForwards = false) : this()
        {
            SignatureBannerId = signatureBannerId;
            SignatureImages = new List<string>();
            SignatureImageHashes = new List<string>();
            SignatureBannerHtmlContent = htmlContent;
            AbsolutePosition = absolutePosition;
            HidePoweredBy = true;
        }

        [DataMember]
        public Guid SignatureBannerId { get; set; }

        [DataMember]
        public List<string> SignatureImages { get; set; }

        [DataMember]
        public List<string> SignatureImageHashes { get; set; }

        [DataMember]
        public string SignatureBannerHtmlContent { get; set; }

        [DataMember]
        public string SignatureBannerPreviewFolder { get; set; }

        public override string GetHtml(bool isPreview, Guid campaignId, string campaignName, bool analyticsEnabled, string doNotEnrich)
        {
            var html =
                "<style> img {border:none;} table,div,span,p {white-space: nowrap;}  </style>" +
                SignatureBannerHtmlContent;

            if (isPreview) return html;

            for (var i = 0; i < SignatureImages.Count; i++)
            {
                var imageHash = SignatureImageHashes[i];

                var imageName = System.IO.Path.GetFileName(SignatureImages[i]);
                var tempSrc = string.Format("\\{0}\"", imageName);
                var startLocation = html.IndexOf(tempSrc, System.StringComparison.Ordinal);

                if (startLocation <= 0) continue;
                var actualImageSrcStartLocation = html.LastIndexOf("src=\"", startLocation,
                    System.StringComparison.Ordinal);
                if (actualImageSrcStartLocation <= 0 || actualImageSrcStartLocation > startLocation) continue;
                if (imageName == null) continue;
                var imageSrcAttribute = html.Substring(actualImageSrcStartLocation,
                    startLocation - actualImageSrcStartLocation + imageName.Length + 2);
                html = html.Replace(imageSrcAttribute, string.Format("src=\"cid:{0}\"", imageHash));
            }
            return html;
        }
    }
}
