namespace LordeTro.UnifiedSignature.Client.Models
{
    #region Using Directives

    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using LordeTro.UnifiedSignature.Common.Classes;
    using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

    #endregion Using Directives

    /// <summary>
    /// Create a email signature entity class for unified signature client
    /// </summary>
    [DataContract]
    public sealed class UnifiedSignatureClientEMailSignature : EMailSignature
    {
        #region Public Constructor

        /// <summary>
        /// Creates a instance of UnifiedSignatureClientEMailSignature class.
        /// </summary>
        public UnifiedSignatureClientEMailSignature()
        {
        }

        #endregion Public Constructor

        #region Fields

        /// <summary>
        /// Gets or sets the IsEmailSignatureDownloaded property value
        /// </summary>
        [Required]
        [DataMember]
        [Column(Order = 11)]
        public bool IsEmailSignatureDownloaded { get; set; }

        /// <summary>
        /// Gets or sets the IsEmailSignatureConfigured property value
        /// </summary>
        [DataMember]
        [Required]
        [Column(Order = 12)]
        public bool IsEmailSignatureConfigured { get; set; }

        /// <summary>
        /// Gets or sets email signature configured status
        /// </summary>
        [DataMember]
        [Column(Order = 13)]
        public UnifiedSignatureServiceClientStatus ConfigurationStatus { get; set; }

        /// <summary>
        /// Gets or sets email signature removal status
        /// </summary>
        [DataMember]
        [Column(Order = 14)]
        public UnifiedSignatureServiceClientStatus RemovalStatus { get; set; }

        #endregion Fields
    }
}
