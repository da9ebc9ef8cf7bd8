using System.ComponentModel;

namespace LordeTro.Signatures.Common.Classes
{
    /// <summary>
    /// Defines a valid list of <see cref="LordeTro.Signatures.Common.Classes.PlaceHolderType"/> supported by the framework.
    /// </summary>
    [System.Serializable]
    public enum PlaceHolderType
    {
        /// <summary>
        /// String with Numbers
        /// </summary>
        [Description("String with Numbers")]
        StringWithNumbers = 0,

        /// <summary>
        /// String without Numbers
        /// </summary>
        [Description("String without Numbers")]
        StringWithoutNumbers = 1,

        /// <summary>
        /// Local Phone Number
        /// </summary>
        [Description("Local Phone Number")]
        LocalPhoneNumber = 2,

        /// <summary>
        /// International Phone Number
        /// </summary>
        [Description("International Phone Number")]
        InternationalPhoneNumber = 3,

        /// <summary>
        /// E-Mail Address
        /// </summary>
        [Description("E-Mail Address")]
        EmailAddress = 4
    };

    /// <summary>
    /// Defines the valid list of possible <see cref="LordeTro.Signatures.Common.Classes.TextDirection"/> types.
    /// </summary>
    [System.Serializable]
    public enum TextDirection
    {
        /// <summary>
        /// Right to Left
        /// </summary>
        [Description("Right to Left")]
        Rtl,

        /// <summary>
        /// Left to Right
        /// </summary>
        [Description("Left to Right")]
        Ltr,

        /// <summary>
        /// No Direction
        /// </summary>
        [Description("No Direction")]
        NoDirection
    };

    /// <summary>
    /// Defines the valid list of <see cref="LordeTro.Signatures.Common.Classes.DataSourceProviderType"/> types.
    /// </summary>
    [System.Serializable]
    public enum DataSourceProviderType
    {
        /// <summary>
        /// Invalid
        /// </summary>
        [Description("Invalid")]
        Invalid,

        /// <summary>
        /// Database
        /// </summary>
        [Description("Database")]
        Database,

        /// <summary>
        /// Active Directory Directory Services
        /// </summary>
        [Description("Active Directory Directory Services")]
        ActiveDirectory,

        /// <summary>
        /// Microsoft Online and Exchange Online
        /// </summary>
        [Description("Microsoft Online and Exchange Online")]
        MicrosoftOnline,

        /// <summary>
        /// Custom Dictionary with Mapped Values
        /// </summary>
        [Description("Custom Dictionary with Mapped Values")]
        CustomDictionary,

        /// <summary>
        /// Database with Preloaded Values
        /// </summary>
        [Description("Database with Preloaded Values")]
        DatabasePreloaded,

        /// <summary>
        /// Active Directory Directory Services with Preloaded Values
        /// </summary>
        [Description("Active Directory Directory Services with Preloaded Values")]
        ActiveDirectoryPreloaded,

        /// <summary>
        /// Microsoft Online and Exchange Online with Preloaded Values
        /// </summary>
        [Description("Microsoft Online and Exchange Online with Preloaded Values")]
        MicrosoftOnlinePreloaded,

        /// <summary>
        /// In-Memory for XTRABANNER Configuration Point
        /// </summary>
        [Description("In-Memory for XTRABANNER Configuration Point")]
        InMemory
    };

    /// <summary>
    /// Defines a valid list of Active Directory objects supported by the framework.
    /// </summary>
    public enum ActiveDirectoryObjectType
    {
        /// <summary>
        /// User
        /// </summary>
        [Description("User")]
        User = 0,

        /// <summary>
        /// Group
        /// </summary>
        [Description("Group")]
        Group = 1,

        /// <summary>
        /// Other
        /// </summary>
        [Description("Other")]
        Other = 2

    }
}
