using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class SmtpDomain
    {
        public SmtpDomain()
            : this(false)
        {
        }

        public SmtpDomain(bool useDefaultValues)
        {
        }

        [DataMember, XmlAttribute(AttributeName = "Fqdn")]
        public string Fqdn { get; set; }

        [XmlAttribute(AttributeName = "IncludeSubDomains")]
        [DataMember]
        public bool IncludeSubDomains { get; set; }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(Fqdn)) return string.Empty;
            return !IncludeSubDomains ? Fqdn : "*." + Fqdn;
        }

        public bool IsFqdnInDomain(string fqdn)
        {
            if (string.IsNullOrEmpty(fqdn)) return false;
            var compareFqdn = fqdn.ToLower();
            if (IncludeSubDomains)
            {
                return Fqdn == compareFqdn || compareFqdn.Contains("." + Fqdn);
            }
            return Fqdn == compareFqdn;
        }
    }
}
