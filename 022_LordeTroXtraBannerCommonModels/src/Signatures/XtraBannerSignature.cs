/*
 * Plain data for one signature: identity, change tracking, language, file lists with hashes, size,
 * publish date and HTML content. Unlike the models around it, it has no DataContract attributes.
 */
using System;
using System.Collections.Generic;

namespace LordeTro.XtraBanner.Common.Models.Signatures
{

    public sealed class XtraBannerSignature
    {
        public XtraBannerSignature()
        {
            // Both lists start empty, so callers can add to them without a null check.
            XtraBannerSignatureFiles = new List<string>();
            XtraBannerSignatureFileHashes = new List<string>();
        }

        public Guid XtraBannerSignatureId { get; set; }
        public long XtraBannerSignatureUsn { get; set; }
        public DateTime? XtraBannerSignatureLastChanged { get; set; }
        public string XtraBannerSignatureName { get; set; }
        public string XtraBannerSignatureLanguage { get; set; }
        public List<string> XtraBannerSignatureFiles { get; set; }
        public List<string> XtraBannerSignatureFileHashes { get; set; }
        public long XtraBannerSignatureSize { get; set; }
        public DateTime? XtraBannerSignatureDatePublished { get; set; }
        public string XtraBannerSignatureHtmlContent { get; set; }

        public override string ToString()
        {
            // Returns only the name, which is null if it was never set.
            return XtraBannerSignatureName;
        }
    }

}
