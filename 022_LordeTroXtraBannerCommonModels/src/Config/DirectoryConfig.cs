/*
 * Stores which directory source a site uses, plus the credentials kept alongside it. It exposes
 * boolean views over the single Mode value that are left out of serialization.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class DirectoryConfig
    {
        public DirectoryConfig() : this(false) { }

        /// <summary>
        /// The flag is ignored, so Mode always starts as None and both credential strings start
        /// empty.
        /// </summary>
        public DirectoryConfig(bool useDefaultValues)
        {
            Mode = DirectoryType.None;
            MsolPassword = "";
            MsolUser = "";
        }

        [DataMember]
        [XmlAttribute("Mode")]
        public DirectoryType Mode { get; set; }

        [DataMember]
        public string MsolUser { get; set; }

        [DataMember]
        public string MsolPassword { get; set; }

        /// <summary>
        /// Each IsMode setter acts only on true. Assigning false leaves Mode unchanged, so a mode
        /// is cleared by setting another flag to true.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsModeNone
        {
            get { return Mode == DirectoryType.None; }
            set { if (value) Mode = DirectoryType.None; }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsModeActiveDirectory
        {
            get { return Mode == DirectoryType.ActiveDirectory; }
            set { if (value) Mode = DirectoryType.ActiveDirectory; }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsModeMsol
        {
            get { return Mode == DirectoryType.Msol; }
            set { if (value) Mode = DirectoryType.Msol; }
        }

        /// <summary>
        /// IsFetchedDirectory is read-only and is true only when Mode is Msol, the same test as
        /// IsModeMsol.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsFetchedDirectory
        {
            get { return Mode == DirectoryType.Msol; }
        }
    }
}
