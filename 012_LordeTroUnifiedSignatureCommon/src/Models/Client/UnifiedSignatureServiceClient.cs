using System;
using System.Collections.Generic;
using LordeTro.UnifiedSignature.Common.Classes;
namespace LordeTro.UnifiedSignature.Common.Models.Client
{
    /// <summary>
    /// Identifies a program or application that may call the Unified Signature Service
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public sealed class UnifiedSignatureServiceClient
    {
        /// <summary>
        /// The identifier is the key column at order 0. Columns 1 to 10 follow in the order given
        /// by each property's Column attribute.
        /// </summary>
        private Guid unifiedSignatureServiceClientId;
        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 0)]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Key]
        public Guid UnifiedSignatureServiceClientId
        {
            get { return unifiedSignatureServiceClientId; }
            set { unifiedSignatureServiceClientId = value; }
        }

        private String unifiedSignatureServiceClientName;
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 1)]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.MaxLength(2000)]
        public String UnifiedSignatureServiceClientName
        {
            get { return unifiedSignatureServiceClientName; }
            set { unifiedSignatureServiceClientName = value; }
        }

        private List<UnifiedSignatureServiceClientIpAddress> unifiedSignatureServiceClientIpAddresses;
        /// <summary>
        /// Gets or sets the IP addresses.
        /// </summary>
        /// <value>The IP addresses.</value>
        [System.ComponentModel.DataAnnotations.Required]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 2)]
        public List<UnifiedSignatureServiceClientIpAddress> UnifiedSignatureServiceClientIpAddresses
        {
            get { return unifiedSignatureServiceClientIpAddresses; }
            set { unifiedSignatureServiceClientIpAddresses = value; }
        }

        private Boolean unifiedSignatureServiceClientApproved;
        /// <summary>
        /// Gets or sets the approved.
        /// </summary>
        /// <value>The approved.</value>
        [System.ComponentModel.DataAnnotations.Required]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 3)]
        public Boolean UnifiedSignatureServiceClientApproved
        {
            get { return unifiedSignatureServiceClientApproved; }
            set { unifiedSignatureServiceClientApproved = value; }
        }

        private LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceClientType unifiedSignatureServiceClientType;
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 4)]
        [System.Runtime.Serialization.DataMember]
        public LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceClientType UnifiedSignatureServiceClientType
        {
            get { return unifiedSignatureServiceClientType; }
            set { unifiedSignatureServiceClientType = value; }
        }

        private Nullable<DateTime> unifiedSignatureServiceClientLastSynched;
        /// <summary>
        /// Gets or sets the last synched.
        /// </summary>
        /// <value>The last synched.</value>
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 5)]
        [System.Runtime.Serialization.DataMember]
        public DateTime? UnifiedSignatureServiceClientLastSynched
        {
            get { return unifiedSignatureServiceClientLastSynched; }
            set { unifiedSignatureServiceClientLastSynched = value; }
        }

        private UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientLastStatus;
        /// <summary>
        /// Gets or sets the last status.
        /// </summary>
        /// <value>The last status.</value>
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 6)]
        [System.Runtime.Serialization.DataMember]
        public UnifiedSignatureServiceClientStatus UnifiedSignatureServiceClientLastStatus
        {
            get { return unifiedSignatureServiceClientLastStatus; }
            set { unifiedSignatureServiceClientLastStatus = value; }
        }

        private LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceClientState unifiedSignatureServiceClientLastState;
        /// <summary>
        /// Gets or sets the state of the last.
        /// </summary>
        /// <value>The state of the last.</value>
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 7)]
        public LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceClientState UnifiedSignatureServiceClientLastState
        {
            get { return unifiedSignatureServiceClientLastState; }
            set { unifiedSignatureServiceClientLastState = value; }
        }

        private UnifiedSignatureServiceClientVersion unifiedSignatureServiceClientInstalledVersion;
        /// <summary>
        /// Gets or sets the installed version.
        /// </summary>
        /// <value>The installed version.</value>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 8)]
        [System.Runtime.Serialization.DataMember]
        public UnifiedSignatureServiceClientVersion UnifiedSignatureServiceClientInstalledVersion
        {
            get { return unifiedSignatureServiceClientInstalledVersion; }
            set { unifiedSignatureServiceClientInstalledVersion = value; }
        }

        private String unifiedSignatureServiceClientOperatingSystem;
        /// <summary>
        /// Gets or sets the operating system.
        /// </summary>
        /// <value>The operating system.</value>
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 9)]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.MaxLength(2000)]
        public String UnifiedSignatureServiceClientOperatingSystem
        {
            get { return unifiedSignatureServiceClientOperatingSystem; }
            set { unifiedSignatureServiceClientOperatingSystem = value; }
        }

        private List<UnifiedSignatureServiceClientEMailSignature> unifiedSignatureServiceClientEmailSignatures;
        /// <summary>
        /// Gets or sets the e-mail signatures.
        /// </summary>
        /// <value>The e-mail signatures.</value>
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 10)]
        [System.Runtime.Serialization.DataMember]
        public List<UnifiedSignatureServiceClientEMailSignature> UnifiedSignatureServiceClientEmailSignatures
        {
            get { return unifiedSignatureServiceClientEmailSignatures; }
            set { unifiedSignatureServiceClientEmailSignatures = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnifiedSignatureServiceClient"/> class.
        /// </summary>
        public UnifiedSignatureServiceClient()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnifiedSignatureServiceClient"/> class.
        /// </summary>
        /// <param name="unifiedSignatureServiceClientName">Name of the unified signature service client.</param>
        /// <param name="unifiedSignatureServiceClientIpAddresses">The unified signature service user ip addresses.</param>
        /// <param name="unifiedSignatureServiceClientVersion">The unified signature service version.</param>
        /// <param name="unifiedSignatureServiceClientOperatingSystem">The unified signature service user operating system.</param>
        /// <param name="unifiedSignatureServiceClientApproved">if set to <c>true</c> [unified signature service approved].</param>
        /// <exception cref="LordeTro.UnifiedSignature.Common.Classes.InvalidUnifiedSignatureServiceClientException"></exception>
        /// <exception cref="LordeTro.UnifiedSignature.Common.Classes.InvalidUnifiedSignatureServiceClientVersionException"></exception>
        /// <exception cref="LordeTro.UnifiedSignature.Common.Classes.InvalidUnifiedSignatureServiceClientIpAddressException"></exception>
        public UnifiedSignatureServiceClient(string unifiedSignatureServiceClientName, List<UnifiedSignatureServiceClientIpAddress> unifiedSignatureServiceClientIpAddresses, UnifiedSignatureServiceClientVersion unifiedSignatureServiceClientVersion, string unifiedSignatureServiceClientOperatingSystem, bool unifiedSignatureServiceClientApproved = true)
        {
            // Empty and whitespace-only names are rejected as well as null.
            if (String.IsNullOrWhiteSpace(unifiedSignatureServiceClientName))
                throw new InvalidUnifiedSignatureServiceClientException();
            // The list is tested for null before Count is read. The count must be strictly greater
            // than the integer read at run time from the binary blob at offset 336, so a list
            // whose size equals that value is rejected too.
            if (null == unifiedSignatureServiceClientIpAddresses || unifiedSignatureServiceClientIpAddresses.Count <= Interop.BinaryBlobReader.ReadInt32(336))
                throw new InvalidUnifiedSignatureServiceClientException();
            if (!UnifiedSignatureServiceClientVersion.IsValid(unifiedSignatureServiceClientVersion))
                throw new InvalidUnifiedSignatureServiceClientVersionException();
            // Empty and whitespace-only operating system strings are rejected as well as null.
            if (String.IsNullOrWhiteSpace(unifiedSignatureServiceClientOperatingSystem))
                throw new InvalidUnifiedSignatureServiceClientException();
            // Every address must pass its own Validate before any property is assigned. One
            // failing entry rejects the whole client, and no instance is returned.
            foreach (var unifiedSignatureServiceClientIpAddress in unifiedSignatureServiceClientIpAddresses)
            {
                if (!UnifiedSignatureServiceClientIpAddress.IsValid(unifiedSignatureServiceClientIpAddress))
                    throw new InvalidUnifiedSignatureServiceClientIpAddressException();
            }
            // A fresh identifier is generated on each construction, so two clients built from
            // identical arguments still get different keys.
            UnifiedSignatureServiceClientId = Guid.NewGuid();
            UnifiedSignatureServiceClientName = unifiedSignatureServiceClientName;
            // The list is copied, so adding to or removing from the caller's list afterwards does
            // not change this client's list. The address objects themselves are still shared.
            UnifiedSignatureServiceClientIpAddresses = new List<UnifiedSignatureServiceClientIpAddress>(unifiedSignatureServiceClientIpAddresses);
            UnifiedSignatureServiceClientApproved = unifiedSignatureServiceClientApproved;
            // The initial state depends on the approval flag. Approved clients take the value at
            // blob offset 344 and unapproved ones the value at offset 340. The integer is cast
            // straight to the enum with no range check, so whatever number is read becomes the
            // state.
            UnifiedSignatureServiceClientLastState = (UnifiedSignatureServiceClientState)(unifiedSignatureServiceClientApproved ? Interop.BinaryBlobReader.ReadInt32(344) : Interop.BinaryBlobReader.ReadInt32(340));
            // Every new client starts with the same status, read from blob offset 348 and cast to
            // the enum with no range check.
            UnifiedSignatureServiceClientLastStatus = (UnifiedSignatureServiceClientStatus)Interop.BinaryBlobReader.ReadInt32(348);
            // The type, last synched time and e-mail signatures are not set here. They keep their
            // defaults: the enum's zero value, null and null.
            UnifiedSignatureServiceClientInstalledVersion = unifiedSignatureServiceClientVersion;
        }

        /// <summary>
        /// Determines whether the specified Signature instance is valid.
        /// </summary>
        /// <param name="unifiedSignatureServiceClient">A Unified Signature Service Client instance.</param>
        /// <returns>true if the UnifiedSignatureServiceClient is valid; otherwise, false.</returns>
        public static bool IsValid(UnifiedSignatureServiceClient unifiedSignatureServiceClient)
        {
            // A null argument yields false instead of throwing, so callers can pass unchecked
            // references.
            if (null == unifiedSignatureServiceClient)
                return false;
            if (String.IsNullOrWhiteSpace(unifiedSignatureServiceClient.UnifiedSignatureServiceClientName))
                return false;
            // This check uses a threshold read from blob offset 316 with "less than". The
            // constructor uses offset 336 with "less than or equal", so the two rules are separate
            // and a change to one does not carry over to the other.
            if (null == unifiedSignatureServiceClient.UnifiedSignatureServiceClientIpAddresses || unifiedSignatureServiceClient.UnifiedSignatureServiceClientIpAddresses.Count < Interop.BinaryBlobReader.ReadInt32(316))
                return false;
            // A missing installed version makes the record incomplete, although the version's own
            // IsValid is not run here.
            if (null == unifiedSignatureServiceClient.UnifiedSignatureServiceClientInstalledVersion)
                return false;
            if (String.IsNullOrWhiteSpace(unifiedSignatureServiceClient.UnifiedSignatureServiceClientOperatingSystem))
                return false;
            return true;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override String ToString()
        {
            // This returns "True" or "False" from the validity check, not any identifying data of
            // the client.
            return UnifiedSignatureServiceClient.IsValid(this).ToString();
        }
    }
}
