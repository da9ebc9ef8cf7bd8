namespace LordeTro.Shared.Domain
{
    /// <summary>
    /// Unique identification formats
    /// </summary>
    public enum UniqueIdFormat
    {
        /// <summary>
        /// Unique AD ObjectIDentifier
        /// </summary>
        DistinguishedName,
        /// <summary>
        /// AD Login Name (a.k.a. username)
        /// </summary>
        LoginName,
        /// <summary>
        /// Joint Domain name and AD login name (a.k.a. username)
        /// </summary>
        DomainBackSlashLoginName,
        /// <summary>
        /// SMTP Address
        /// </summary>
        SmtpAddress,
        /// <summary>
        /// AD Object's globale unique identifier 
        /// </summary>
        ObjectGuid        
    }
}
