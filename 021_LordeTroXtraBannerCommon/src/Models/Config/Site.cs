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

        public Site() : this(false)
        {
        }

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

        [DataMember, XmlAttribute(AttributeName = "Id")]
        public string Id
        {
            get { return _id; }
            set { _id = Regex.Replace(value, @"[^\w@-]", "").ToUpper(); }
        }

        [DataMember, XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        [DataMember, XmlAttribute(AttributeName = "IsDefault")]
        public bool IsDefault { get; set; }

        [DataMember]
        public List<SmtpDomain> SenderDomains { get; set; }

        [DataMember]
        public SiteStatus Status { get; set; }


        [XmlIgnore, IgnoreDataMember]
        public string SenderDomainsString
        {
            get
            {
                if (IsDefault) return "(all other domains)";
                if (SenderDomains == null) return string.Empty;

                return string.Join("\r\n", SenderDomains.Select(d => d.ToString()).ToArray());
            }
            set
            {
                if (IsDefault) return;

                SenderDomains.Clear();

                if (string.IsNullOrEmpty(value)) return;

                var lines = value.Trim().Split('\n');
                foreach (var line in lines)
                {
                    var fqdn = line.Trim().ToLower();
                    if (fqdn == string.Empty || fqdn == "*") continue;
                    if (fqdn.StartsWith("*."))
                    {
                        var cleanFqdn = fqdn.Replace("*.", "");
                        if (General.ValidateFqdn(cleanFqdn))
                        {
                            SenderDomains.Add(new SmtpDomain
                            {
                                Fqdn = cleanFqdn,
                                IncludeSubDomains = true
                            });
                        }
                    }
                    else if (General.ValidateFqdn(fqdn))
                    {
                        SenderDomains.Add(new SmtpDomain
                        {
                            Fqdn = fqdn,
                            IncludeSubDomains = false
                        });
                    }
                }
            }
        }

        public bool IsFqdnInSite(string fqdn)
        {
            if (IsDefault) return true;
            if (SenderDomains == null) return false;

            foreach (var d in SenderDomains)
            {
                var smtpDomain = d;
                if (smtpDomain != null && smtpDomain.IsFqdnInDomain(fqdn))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
