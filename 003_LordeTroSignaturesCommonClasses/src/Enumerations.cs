/*
 * Enumerations whose Description attributes hold display text for directory object kinds, data
 * source provider kinds, placeholder content kinds and text directions. ModifySignatureBody reads
 * TextDirection to choose between a dir='rtl' span, a dir='ltr' span or bare text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace LordeTro.Signatures.Common.Classes
{
    #region Enumerations

    public enum ActiveDirectoryObjectType
    {
        [Description("User")]
        User = 0,
        [Description("Group")]
        Group = 1,
        [Description("Other")]
        Other = 2
    }

    [Serializable]
    public enum DataSourceProviderType
    {
        /// <summary>
        /// Each member has an explicit number, so reordering the members does not change any
        /// member's value. Invalid is 0, which is also the default of an unassigned field of this
        /// type.
        /// </summary>
        [Description("Invalid")]
        Invalid = 0,
        [Description("Database")]
        Database = 1,
        [Description("Active Directory Directory Services")]
        ActiveDirectory = 2,
        [Description("Microsoft Online and Exchange Online")]
        MicrosoftOnline = 3,
        [Description("Custom Dictionary with Mapped Values")]
        CustomDictionary = 4,
        [Description("Database with Preloaded Values")]
        DatabasePreloaded = 5,
        [Description("Active Directory Directory Services with Preloaded Values")]
        ActiveDirectoryPreloaded = 6,
        [Description("Microsoft Online and Exchange Online with Preloaded Values")]
        MicrosoftOnlinePreloaded = 7,
        [Description("In-Memory for XTRABANNER Configuration Point")]
        InMemory = 8
    }

    [Serializable]
    public enum PlaceHolderType
    {
        /// <summary>
        /// StringWithNumbers is 0, so it is the value an unassigned PlaceHolderType field holds.
        /// </summary>
        [Description("String with Numbers")]
        StringWithNumbers = 0,
        [Description("String without Numbers")]
        StringWithoutNumbers = 1,
        [Description("Local Phone Number")]
        LocalPhoneNumber = 2,
        [Description("International Phone Number")]
        InternationalPhoneNumber = 3,
        [Description("E-Mail Address")]
        EmailAddress = 4
    }

    [Serializable]
    public enum TextDirection
    {
        /// <summary>
        /// Rtl and Ltr wrap the rendered text in a span with that dir attribute. NoDirection
        /// inserts the text bare.
        /// </summary>
        [Description("Right to Left")]
        Rtl = 0,
        [Description("Left to Right")]
        Ltr = 1,
        [Description("No Direction")]
        NoDirection = 2,
    }

    #endregion
}
