/*
 * Holds one image's name, type, bytes, local path, URL, a stream string and an associated
 * EMailSignatureFile, all set by one constructor where only the name is required. Marked
 * serializable so serializers can store or copy instances.
 */
namespace LordeTro.UnifiedSignature.Portal.Models
{
    using System;
    using System.Web;
    using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
    [Serializable]
    public class ImageObject
    {
        /// <summary>Initializes a new instance of the <see cref="ImageObject" /> class.</summary> 
        public ImageObject(string imageName, string imageType = null, string imageLocalLocation = null, byte[] imageBytes = null ,EMailSignatureFile eMailSignatureFile = null, string imageStream = null, string imageUrl = null)
        {
            ImageName = imageName;
            ImageType = imageType;
            ImageBytes = imageBytes;
            ImageLocalLocation = imageLocalLocation;
            EMailSignatureFile = eMailSignatureFile;
            ImageStream = imageStream;
            ImageUrl = imageUrl;
        }

        /// <summary>
        /// Type, bytes and name can be set only through the constructor; the location, signature
        /// file, stream and URL stay writable afterwards.
        /// </summary>
        public string ImageType { get; private set; }
        public byte[] ImageBytes { get; private set; }
        public string ImageName { get; private set; }
        public string ImageLocalLocation { get; set; }
        public EMailSignatureFile EMailSignatureFile { get; set; }
        public string ImageStream { get; set; }
        public string ImageUrl { get; set; }

    }

}
