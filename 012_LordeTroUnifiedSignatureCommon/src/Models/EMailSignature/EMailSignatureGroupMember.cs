using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using LordeTro.Signatures.Common.Classes;

namespace LordeTro.UnifiedSignature.Common.Models.EMailSignature
{
    /// <summary>
    /// This class represents an indicative EMailSignatureGroupMember
    /// </summary>
    [Serializable]
    [DataContract]
    public class EMailSignatureGroupMember
    {
        /// <summary>
        /// Zero constructor
        /// </summary>
        public EMailSignatureGroupMember()
        {
            // Nothing to do here
        }

        /// <summary>
        /// Used to render this as a front-end display value — MemberName
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupMemberName { get; set; }


        /// <summary>
        /// SamAccountName from cached object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupMemberSamAccountName { get; set; }


        /// <summary>
        /// DistinguishedName from cached object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupMemberDistinguishedName { get; set; }


        /// <summary>
        /// Parent DistinguishedName from cached object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupMemberParentDistinguishedName { get; set; }


        /// <summary>
        /// CN from cached object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupMemberCn { get; set; }


        /// <summary>
        /// E-mail address of the cached Group Member Object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupMemberEmailAddress { get; set; }

        /// <summary>
        /// E-mail alias of the cached Group Member Object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupMemberEmailAlias { get; set; }


        /// <summary>
        /// objectGUID from retrieved object
        /// </summary>
        [NotMapped]
        public string EMailSignatureGroupMemberObjectGuid { get; set; }


        /// <summary>
        /// Object Type, indiciative of ActiveDirectoryObject.ActiveDirectoryObjectType
        /// </summary>
        [NotMapped]
        public ActiveDirectoryObjectType EMailSignatureGroupMemberObjectType { get; set; } // O for organizational unit, G for Group (retrieved from Active Directory)

    }
}
