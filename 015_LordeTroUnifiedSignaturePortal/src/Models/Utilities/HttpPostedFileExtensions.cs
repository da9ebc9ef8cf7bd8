using System;
using System.IO;
using System.Web;

namespace LordeTro.UnifiedSignature.Portal.Models.Utilities
{
    internal static class HttpPostedFileExtensions
    {
        /// <summary>
        /// True when the upload says it is an image and its content starts as a PNG, JPEG, GIF or
        /// BMP file does.
        /// </summary>
        public static bool IsImage(this HttpPostedFile postedFile)
        {
            return IsImage(postedFile.ContentType, postedFile.InputStream);
        }

        internal static bool IsImage(string contentType, Stream content)
        {
            if (string.IsNullOrEmpty(contentType) || !contentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                return false;

            // The caller may already have read the stream, so its position is put back afterwards.
            var header = new byte[4];
            var position = content.Position;
            content.Position = 0;
            var read = content.Read(header, 0, header.Length);
            content.Position = position;

            return StartsWith(header, read, 0x89, 0x50, 0x4E, 0x47)   // PNG
                   || StartsWith(header, read, 0xFF, 0xD8, 0xFF)       // JPEG
                   || StartsWith(header, read, 0x47, 0x49, 0x46, 0x38) // GIF8
                   || StartsWith(header, read, 0x42, 0x4D);            // BM
        }

        private static bool StartsWith(byte[] header, int length, params byte[] signature)
        {
            if (length < signature.Length)
                return false;
            for (var i = 0; i < signature.Length; i++)
            {
                if (header[i] != signature[i])
                    return false;
            }
            return true;
        }
    }
}
