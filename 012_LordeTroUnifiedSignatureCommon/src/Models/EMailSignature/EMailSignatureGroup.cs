using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.Signatures.Common.Classes;
using LordeTro.UnifiedSignature.Common.Extensions;

namespace LordeTro.UnifiedSignature.Common.Models.EMailSignature
{
    /// <summary>
    /// Instances are also carried whole inside EMailSignature.EMailSignatureConfigurationGroups, so
    /// the NotMapped directory fields travel with the parent but are never stored.
    /// </summary>
    [Serializable]
    [DataContract]
    /// <summary>
    /// This class holds instance information about an Email Signature Group
    /// </summary>
    public class EMailSignatureGroup : EMailSignatureItem
    {
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public EMailSignatureGroup()
        {
            // A fresh Guid is assigned so a new group passes the EMailSignatureItemId check in
            // IsValid without further setup; EMailSignatureId still has to be set by the caller.
            EMailSignatureItemId = Guid.NewGuid();
            // Starts the member list empty, never null, so callers can add members without a null
            // check.
            EMailSignatureGroupMembers = new List<EMailSignatureGroupMember>();
        }

        /// <summary>
        /// Constructor for an EMailSignatureGroup
        /// </summary>
        /// <param name="eMailSignatureGroupIdentifier">The identifier (SamAccountName) for the group</param>
        public EMailSignatureGroup(string eMailSignatureGroupIdentifier)
        {

            // First Instantiate new EMailSignatureItemId and member list
            EMailSignatureItemId = Guid.NewGuid();
            // Same initial state as the empty constructor, so both ways of building a group end up
            // with an Id and a non-null member list.
            EMailSignatureGroupMembers = new List<EMailSignatureGroupMember>();

            // Now Set Identifier
            EMailSignatureGroupIdentifier = eMailSignatureGroupIdentifier;
        }



        /// <summary>
        /// The Guid ID of the parent EMailSignature Object
        /// </summary>
        [Required]
        [Column(Order = 1)]
        [DataMember]
        public Guid EMailSignatureId { get; set; }


        /// <summary>
        /// The identifier of this group, this is expected to be a SamAccountName from a directory store (Active Directory)
        /// </summary>
        [Required, MaxLength(2000)]
        [Column(Order = 2)]
        [DataMember]
        public string EMailSignatureGroupIdentifier { get; set; }


        /// <summary>
        /// Name from retrieved object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupName { get; set; }


        /// <summary>
        /// SamAccountName from retrieved object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupSamAccountName { get; set; }


        /// <summary>
        /// DistinguishedName from retrieved object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupDistinguishedName { get; set; }


        /// <summary>
        /// CN from retrieved object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupCn { get; set; }


        /// <summary>
        /// Managed By from cached object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupManager { get; set; }


        /// <summary>
        /// Description from retrieved object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupDescription { get; set; }


        /// <summary>
        /// objectGUID from retrieved object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupObjectGuid { get; set; }


        /// <summary>
        /// Any "Member" teams that are part of this group
        /// </summary>
        [NotMapped]
        public List<EMailSignatureGroupMember> EMailSignatureGroupMembers { get; set; }


        /// <summary>
        /// E-mail address of the cached Group Object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupEmailAddress { get; set; }

        /// <summary>
        /// E-mail alias of the cached Group Object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupEmailAlias { get; set; }


        /// <summary>
        /// Groups are of Distribution or E-Mail enabled Security
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupType { get; set; } //  D for Distribution, S for E-mail enabled security



        /// <summary>
        /// Provides validation checking on the instance of the class
        /// </summary>
        /// <param name="eMailSignatureGroup"></param>
        /// <returns></returns>
        public static bool IsValid(EMailSignatureGroup eMailSignatureGroup)
        {
            // The checks run in order and stop at the first failure; a null instance returns false
            // before any property is read.
            if (eMailSignatureGroup == null)

                return false;   // Empty

            if (eMailSignatureGroup.EMailSignatureItemId == Guid.Empty)

                return false;   // No Id

            // The parent link is required; a group built with either constructor fails here until
            // EMailSignatureId is set.
            if (eMailSignatureGroup.EMailSignatureId == Guid.Empty)

                return false;   // No E-mail guid

            // Null, empty and whitespace-only identifiers are all rejected; a MaxLength of 2000 is
            // not checked here.
            if (eMailSignatureGroup.EMailSignatureGroupIdentifier.IsNullOrWhiteSpace())

                return false;   // No Email Id

            return true;
        }


        /// <summary>
        /// Overrides ToString()
        /// </summary>
        /// <returns>serialized string</returns>
        public override string ToString()
        {

            // The text form is the serialized object, so every DataMember of the group shows up in
            // logs or output.
            return this.Serialize();
        }
    }
}
