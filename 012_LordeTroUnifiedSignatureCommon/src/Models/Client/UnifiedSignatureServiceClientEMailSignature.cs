using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

namespace LordeTro.UnifiedSignature.Common.Models.Client
{
    /// <summary>
    ///     Representation of a client e-mail signature within the service.
    /// </summary>
    [DataContract]
    public sealed class UnifiedSignatureServiceClientEMailSignature
    {
        /// <summary>
        ///     Represents the identifier of the instance.
        /// </summary>
        private Guid _unifiedSignatureServiceClientEMailSignatureId;

        /// <summary>
        ///     Represents the local client identifier
        /// </summary>
        private Guid _unifiedSignatureServiceClientEMailSignatureClientId;

        /// <summary>
        ///     Represents the name of the e-mail signature.
        /// </summary>
        private string _unifiedSignatureServiceClientEMailSignatureName;

        /// <summary>
        ///     Represents the language of the e-mail signature.
        /// </summary>
        private EMailSignatureLanguage _unifiedSignatureServiceClientEMailSignatureLanguage;

        /// <summary>
        ///     Represents the item the e-mail signature applies to.
        /// </summary>
        private Guid _unifiedSignatureServiceClientEMailSignatureItemId;

        /// <summary>
        ///     Initializes a new instance of the <see cref="UnifiedSignatureServiceClientEMailSignature" /> class.
        /// </summary>
        public UnifiedSignatureServiceClientEMailSignature()
        {
        }

        /// <summary>
        ///     Gets or sets the global unique identifier of the instance.
        /// </summary>
        /// <value>
        ///     The global unique identifier of the instance.
        /// </value>
        [Column(Order = 0)]
        [Required]
        [Key, DataMember]
        public Guid UnifiedSignatureServiceClientEMailSignatureId
        {
            // This is the record's own identity and the first key column; it is independent of the
            // client and item identifiers.
            get { return _unifiedSignatureServiceClientEMailSignatureId; }
            set { _unifiedSignatureServiceClientEMailSignatureId = value; }
        }

        /// <summary>
        ///     Gets or sets the global unique identifier of the client associated with the instance.
        /// </summary>
        /// <value>
        ///     The global unique identifier of the client associated with the instance.
        /// </value>
        [Column(Order = 1)]
        [DataMember]
        [Required]
        public Guid UnifiedSignatureServiceClientEMailSignatureClientId
        {
            // The client identifier links this record to the local client that uses the signature,
            // in key-order column 1.
            get { return _unifiedSignatureServiceClientEMailSignatureClientId; }
            set { _unifiedSignatureServiceClientEMailSignatureClientId = value; }
        }
        
        /// <summary>
        ///     Gets or sets the name of the e-mail signature.
        /// </summary>
        /// <value>
        ///     The name of the e-mail signature.
        /// </value>
        [MaxLength(2000)]
        [Required]
        [DataMember]
        [Column(Order = 2)]
        public string UnifiedSignatureServiceClientEMailSignatureName
        {
            // The name is limited to 2000 characters by MaxLength; longer values fail
            // data-annotation validation before they are stored.
            get { return _unifiedSignatureServiceClientEMailSignatureName; }
            set { _unifiedSignatureServiceClientEMailSignatureName = value; }
        }

        /// <summary>
        ///     Gets or sets the language of the e-mail signature.
        /// </summary>
        /// <value>
        ///     The language of the e-mail signature.
        /// </value>
        [Required]
        [DataMember]
        [Column(Order = 3)]
        public EMailSignatureLanguage UnifiedSignatureServiceClientEMailSignatureLanguage
        {
            // The language is an enumeration, so Required cannot reject a missing value; an unset
            // language keeps the enumeration's default.
            get { return _unifiedSignatureServiceClientEMailSignatureLanguage; }
            set { _unifiedSignatureServiceClientEMailSignatureLanguage = value; }
        }

        /// <summary>
        ///     Gets or sets the global unique identifier of the item associated with the instance.
        /// </summary>
        /// <value>
        ///     The global unique identifier of the item associated with the instance.
        /// </value>
        [Column(Order = 4)]
        [Required]
        [DataMember]
        public Guid UnifiedSignatureServiceClientEMailSignatureItemId
        {
            // Required does not reject Guid.Empty on a Guid property, so an item that was never
            // assigned is still accepted.
            get { return _unifiedSignatureServiceClientEMailSignatureItemId; }
            set { _unifiedSignatureServiceClientEMailSignatureItemId = value; }
        }
    }
}
