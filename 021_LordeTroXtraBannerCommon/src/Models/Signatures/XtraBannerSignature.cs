/*
 * In-memory description of one signature: id, update sequence number, name, language, files and
 * their hashes, size, timestamps and HTML content. The file and hash lists start empty rather than
 * null, and ToString returns only the name, which is null until set.
 */
using System;
using System.Collections.Generic;

namespace LordeTro.XtraBanner.Common.Models.Signatures
{
    public sealed class XtraBannerSignature
    {
        public XtraBannerSignature()
        {
            XtraBannerSignatureFiles = new List<String>();
            XtraBannerSignatureFileHashes = new List<String>();
        }

        public Guid XtraBannerSignatureId { get; set; }
        public long XtraBannerSignatureUsn { get; set; }
        /// <summary>
        /// Both timestamps are nullable, so a signature may have no last-change time or no publish
        /// time.
        /// </summary>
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
            return this.XtraBannerSignatureName;
        }
    }
}
