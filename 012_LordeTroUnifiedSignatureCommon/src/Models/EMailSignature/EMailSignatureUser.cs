/*
 * Records a user by identity string, together with the data source provider the user belongs to
 * and the time of the last download. It is serialized as a data contract and mapped as an entity
 * keyed on the identity.
 */
namespace LordeTro.UnifiedSignature.Common.Models.EMailSignature
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using Signatures.Common.Interfaces;
    
    [Serializable]
    [DataContract]
    public class EMailSignatureUser
    {
        public EMailSignatureUser() { }

        /// <summary>
        /// Stores all three arguments as given, with no checks, so a null last-download time stays
        /// null.
        /// </summary>
        public EMailSignatureUser(string emailSignatureUserIdentity, IDataSourceProvider emailSignatureUserDataSource, DateTime?emailSignatureUserLastDownload)
        {
            EMailSignatureUserIdentity = emailSignatureUserIdentity;
            EMailSignatureUserDataSource = emailSignatureUserDataSource;
            EMailSignatureUserLastDownload = emailSignatureUserLastDownload;
        }

        [DataMember]
        [Key]
        [Column(Order = 0)]
        [MaxLength(2000)]
        [Required]
        public string EMailSignatureUserIdentity { get; set; }

        [DataMember]
        [Required]
        public IDataSourceProvider EMailSignatureUserDataSource { get; set; }

        /// <summary>
        /// Nullable, so a user can exist without any recorded download time.
        /// </summary>
        [DataMember]
        public DateTime? EMailSignatureUserLastDownload { get; set; }
    }
}
