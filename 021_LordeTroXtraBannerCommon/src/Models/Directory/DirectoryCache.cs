/*
 * Models a cached copy of a mail directory as a list of recipients, with the same sync timestamps
 * and result text as the data-source cache. Each DirectoryItem matches others by SMTP address,
 * ignoring case. IsSame goes further and also compares type, display name and, for groups, the
 * member address lists. AddMember and IsMember keep a group's members as lowercased address
 * strings, which the case-insensitive checks then compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.Shared.Domain;

namespace LordeTro.XtraBanner.Common.Models.Directory
{
    [DataContract]
    public class DirectoryCache
    {
        public DirectoryCache()
        {
            Items = new List<DirectoryItem>();
        }

        [DataMember]
        public List<DirectoryItem> Items { get; set; }
        [DataMember]
        public DateTime LastSyncAttempt { get; set; }
        [DataMember]
        public DateTime LastSuccessfulSync { get; set; }
        [DataMember]
        public string LastResult { get; set; }
    }

    [DataContract]
    public class DirectoryItem
    {
        public DirectoryItem()
        {
            // Uses local time, not UTC. New items default to the user-mailbox type until a caller
            // sets RecipientType.
            DateUpdated = DateTime.Now;
            RecipientType = RecipientType.UserMailbox;
        }

        [DataMember, XmlAttribute("Addr")]
        public string SmtpAddress { get; set; }
        
        [DataMember, XmlAttribute("Name")]
        public string DisplayName { get; set; }
        
        [DataMember, XmlAttribute("Type")]
        public RecipientType RecipientType { get; set; }
        
        [DataMember, XmlAttribute("Members")]
        public List<string> MembersIds { get; set; }

        [XmlIgnore]
        public DateTime DateUpdated { get; set; }

        [XmlIgnore]
        public string UniqueId { get; set; }

        [XmlIgnore]
        public bool IsGroup
        {
            get 
            {
                // Distribution, security and dynamic groups can hold members (Shared.Domain's
                // RecipientType has no shared-mailbox or sync-contact kind).
                return (this.RecipientType == RecipientType.MailUniversalDistributionGroup ||
                        this.RecipientType == RecipientType.MailUniversalSecurityGroup ||
                        this.RecipientType == RecipientType.DynamicDistributionGroup);
            }
        }

        public override string ToString()
        {
            // Null parts become empty, so a name of "Sales" with no address gives "Sales <>".
            return String.Format("{0} <{1}>", this.DisplayName ?? String.Empty, this.SmtpAddress ?? String.Empty);
        }

        /// <summary>
        /// Two items match only when both have a non-empty address and the addresses are equal
        /// ignoring case. Two items with no address never match, even each other.
        /// </summary>
        public bool IsMatching(DirectoryItem item)
        {
            if (!String.IsNullOrEmpty(item.SmtpAddress) && !String.IsNullOrEmpty(this.SmtpAddress))
            {
                if (String.Compare(item.SmtpAddress, this.SmtpAddress, true) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Requires a matching address, the same type and the exact same display name, compared
        /// case-sensitively. Only groups go on to compare members.
        /// </summary>
        public bool IsSame(DirectoryItem item)
        {
            if (!IsMatching(item))
                return false;

            if (this.RecipientType != item.RecipientType)
                return false;

            if (this.DisplayName != item.DisplayName)
                return false;

            // don't bother comparing members - they match AND are same
            // type, so the rest is the same.
            if (!item.IsGroup)
                return true;            

            // A null member list counts as zero members, so null and empty lists are treated
            // alike.
            int itemTotal = item.MembersIds == null ? 0 : item.MembersIds.Count;
            int thisTotal = this.MembersIds == null ? 0 : this.MembersIds.Count;
            
            if(itemTotal != thisTotal)
                return false;

            // at this point, the counts match...if both are zero they match
            if (itemTotal == 0)
                return true;

            // The counts are equal here, so every member of item found in this list (ignoring
            // case) is taken to mean the lists are the same.
            foreach (var m in item.MembersIds)
            {
                if (!this.IsMember(m))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A null or differently cased match still works: String.Compare treats null as unequal to
        /// a non-empty address and ignores case. An item with no address matches nothing.
        /// </summary>
        public bool IsMatching(string match)
        {
            if (!String.IsNullOrEmpty(this.SmtpAddress))
            {
                if (String.Compare(match, this.SmtpAddress, true) == 0)
                    return true;
            }

            return false;
        }

        public bool IsMember(string emailAddress)
        {
            if (this.MembersIds == null)
                return false;

            if (this.MembersIds.Any(m => String.Compare(m, emailAddress, true) == 0))
                return true;

            return false;
        }

        /// <summary>
        /// Returns false when this item is not a group or the member's address is already present.
        /// Otherwise it creates the list on first use and stores the address lowercased.
        /// </summary>
        public bool AddMember(DirectoryItem member)
        {
            if (!this.IsGroup)
                return false;

            if (this.MembersIds == null)
                this.MembersIds = new List<string>();

            if (this.MembersIds.Any(member.IsMatching))
                return false;

            this.MembersIds.Add(member.SmtpAddress.ToLower());
            return true;
        }
    }
}
