using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class SmtpDomain
    {
        public SmtpDomain() : this(false) { }

        /// <summary>
        /// useDefaultValues has no effect; Fqdn stays null until set.
        /// </summary>
        public SmtpDomain(bool useDefaultValues)
        {
        }

        [XmlAttribute("Fqdn")]
        [DataMember]
        public string Fqdn { get; set; }

        [XmlAttribute("IncludeSubDomains")]
        [DataMember]
        public bool IncludeSubDomains { get; set; }

        /// <summary>
        /// Gets the domain as a string
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Fqdn))
            {
                return string.Empty;
            }
            // Subdomain-inclusive domains print as "*.example.com", the form the
            // Site.SenderDomainsString setter parses back.
            return IncludeSubDomains ? "*." + Fqdn : Fqdn;
        }

        /// <summary>
        /// Determines if the fully qualified domain name is in this domain.
        /// </summary>
        /// <param name="fqdn">Domain name to check</param>
        public bool IsFqdnInDomain(string fqdn)
        {
            // null check
            if (string.IsNullOrEmpty(fqdn))
            {
                return false;
            }

            // Only the argument is lowercased; Fqdn is compared as stored, so an uppercase Fqdn
            // never matches.
            var lowerFqdn = fqdn.ToLower();
            if (IncludeSubDomains)
            {
                if (Fqdn == lowerFqdn)
                {
                    return true;
                }
                // The leading dot stops "badexample.com" matching "example.com", while
                // "mail.example.com" matches.
                return lowerFqdn.EndsWith("." + Fqdn);
            }
            return Fqdn == lowerFqdn;
        }
    }
}
