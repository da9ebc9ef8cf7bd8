using System;
using System.Drawing;
using System.IO;
using System.Linq;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Config;

namespace LordeTro.XtraBanner.CpServiceLib.Models
{
    /// <summary>
    /// Checks a stored banner image against the site's banner limits: the file size (in KB) and
    /// the width and height allowed for the banner's position.
    /// </summary>
    internal static class ImageValidator
    {
        /// <summary>
        /// Returns an empty string when the image passes every check, otherwise the reason it fails.
        /// </summary>
        internal static string ValidateAll(string path, AbsolutePosition position, BannerLimits limits)
        {
            var fileInfo = new FileInfo(path);
            if (!fileInfo.Exists)
                return $"Image file '{fileInfo.Name}' was not found.";

            if (limits == null)
                return string.Empty;

            if (limits.MaxFileSize > 0 && fileInfo.Length > limits.MaxFileSize * 1024L)
                return $"Image file '{fileInfo.Name}' is {(fileInfo.Length + 1023) / 1024} KB, larger than the {limits.MaxFileSize} KB allowed.";

            int width, height;
            try
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var image = Image.FromStream(stream, false, false))
                {
                    width = image.Width;
                    height = image.Height;
                }
            }
            catch (Exception)
            {
                return $"File '{fileInfo.Name}' is not an image.";
            }

            var dimensions = limits.DimensionsLimits?.FirstOrDefault(d => d.Position == position);
            if (dimensions == null)
                return string.Empty;

            if (width > dimensions.MaxWidth || height > dimensions.MaxHeight)
                return $"Image '{fileInfo.Name}' is {width}x{height} pixels, larger than the {dimensions.MaxWidth}x{dimensions.MaxHeight} allowed at {position}.";

            if (width < dimensions.MinWidth || height < dimensions.MinHeight)
                return $"Image '{fileInfo.Name}' is {width}x{height} pixels, smaller than the {dimensions.MinWidth}x{dimensions.MinHeight} required at {position}.";

            return string.Empty;
        }
    }
}
