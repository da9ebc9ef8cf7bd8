using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using LordeTro.Shared.Infrastructure.Helpers;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class Site
    {
        public const string DefaultSiteId = "0000";
        private string _id;

        public Site() : this(false) { }

        /// <summary>
        /// With defaults the site gets id "0000", name "Default" and IsDefault true.
        /// </summary>
        public Site(bool useDefaultValues)
        {
            if (useDefaultValues)
            {
                Id = DefaultSiteId;
                Name = "Default";
                IsDefault = true;
            }

            SenderDomains = new List<SmtpDomain>();
        }

        /// <summary>
        /// Gets or sets the unique identifier for the site as an uppercase string
        /// </summary>
        [DataMember]
        [XmlAttribute("Id")]
        public string Id
        {
            get { return _id; }
            set
            {
                // Keeps only word characters, @ and -, then uppercases: " ab.c-1 " becomes
                // "ABC-1". A null value throws from Regex.Replace.
                _id = Regex.Replace(value, @"[^\w@-]", "").ToUpper();
            }
        }

        /// <summary>
        /// Gets or sets the display name for the site
        /// </summary>
        [XmlAttribute("Name")]
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether this is the default site.
        /// </summary>
        [XmlAttribute("IsDefault")]
        [DataMember]
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets a list of the sender domains that belong to this site.
        /// </summary>
        [DataMember]
        public List<SmtpDomain> SenderDomains { get; set; }

        /// <summary>
        /// Gets or sets the status of the site.
        /// </summary>
        [DataMember]
        public SiteStatus Status { get; set; }
        
        /// <summary>
        /// Text form of SenderDomains, one per line; the default site shows a fixed label and
        /// ignores writes.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public string SenderDomainsString
        {
            get
            {
                if (IsDefault)
                {
                    return "(all other domains)";
                }
                return SenderDomains == null ? string.Empty : string.Join("\r\n", SenderDomains.Select(d => d.ToString()).ToArray());
            }
            set
            {
                if (IsDefault)
                {
                    return;
                }

                // parse the domain strings back into SMTPDomain objects.
                SenderDomains.Clear();

                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                // Splits on \n only; the Trim on each part removes the \r of \r\n lines.
                var domains = value.Trim().Split('\n');
                foreach (var d in domains)
                {
                    var domain = d.Trim().ToLower();
                    // A bare "*" is skipped rather than meaning all domains.
                    if (domain == string.Empty || domain == "*")
                    {
                        continue;
                    }

                    if (domain.StartsWith("*."))
                    {
                        // Replace removes every "*." occurrence, not only the leading one.
                        var fqdn = domain.Replace("*.", "");
                        // Entries that fail FQDN validation are dropped silently, with no error.
                        if (General.ValidateFqdn(fqdn))
                        {
                            // explicitly include subdomains
                            SenderDomains.Add(new SmtpDomain
                            {
                                Fqdn = fqdn,
                                IncludeSubDomains = true
                            });
                        }
                    }
                    else
                    {
                        if (General.ValidateFqdn(domain))
                        {
                            // explicitly DON'T include subdomains
                            SenderDomains.Add(new SmtpDomain
                            {
                                Fqdn = domain,
                                IncludeSubDomains = false
                            });
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Determines if the fully qualified domain name is in the site as a sender domain.
        /// </summary>
        /// <param name="fqdn">Domain name to check</param>
        public bool IsFqdnInSite(string fqdn)
        {
            // The default site matches every domain, including null or empty.
            if (IsDefault)
            {
                return true;
            }

            if (SenderDomains == null)
            {
                return false;
            }

            foreach (var d in SenderDomains)
            {
                if (d!= null)
                {
                    if (d.IsFqdnInDomain(fqdn))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
