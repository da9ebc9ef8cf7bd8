using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.FileIo
{
    /// <summary>
    /// Header of an image upload or download: the image's store name, its length in bytes and the
    /// banner position it is checked against.
    /// </summary>
    [DataContract]
    public class RemoteFileParameters
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public long Length { get; set; }

        [DataMember]
        public AbsolutePosition AbsolutePosition { get; set; }
    }
}
