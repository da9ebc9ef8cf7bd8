using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class DirectoryConfig
    {
        public DirectoryConfig()
            : this(false)
        {
        }

        public DirectoryConfig(bool useDefaultValues)
        {
            Mode = DirectoryType.None;
            MsolPassword = "";
            MsolUser = "";
        }

        [XmlAttribute(AttributeName = "Mode"), DataMember]
        public DirectoryType Mode { get; set; }

        [DataMember]
        public string MsolUser { get; set; }

        [DataMember]
        public string MsolPassword { get; set; }

        [XmlIgnore, IgnoreDataMember]
        public bool IsModeNone
        {
            get { return Mode == DirectoryType.None; }
            set
            {
                if (value) Mode = DirectoryType.None;
            }
        }

        [XmlIgnore, IgnoreDataMember]
        public bool IsModeActiveDirectory
        {
            get { return Mode == DirectoryType.ActiveDirectory; }
            set
            {
                if (value) Mode = DirectoryType.ActiveDirectory;
            }
        }

        [XmlIgnore, IgnoreDataMember]
        public bool IsModeMsol
        {
            get { return Mode == DirectoryType.Msol; }
            set
            {
                if (value) Mode = DirectoryType.Msol;
            }
        }

        [XmlIgnore, IgnoreDataMember]
        public bool IsFetchedDirectory
        {
            get { return Mode == DirectoryType.Msol; }
        }
    }
}
