using System;
using System.Runtime.Serialization;
using LordeTro.Signatures.Common.Classes;

namespace LordeTro.Signatures.Common.Models
{
    /// <summary>
    /// The settings of one placeholder: the data source attribute it reads (PlaceHolderValue), how
    /// the value, its prefix and its separator are laid out, the value used when the source has
    /// none, and whether it is read-only, mandatory or the primary key.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PlaceHolderDictionaryValue
    {
        /// <summary>Letters, spaces and punctuation, but no digits.</summary>
        public static readonly string StringWithoutNumbersPattern = @"^[^0-9]*$";

        /// <summary>A local number: digits with optional spaces, dashes, dots and brackets.</summary>
        public static readonly string LocalTelephoneNumber = @"^(?=.*[0-9])[0-9 ().\-]+$";

        /// <summary>An international number: a leading + or 00, then a local number.</summary>
        public static readonly string InternationalTelephoneNumber = @"^(\+|00)[0-9][0-9 ().\-]*$";

        public static readonly string EmailAddressPattern = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

        public PlaceHolderDictionaryValue()
        {
            PlaceHolderValueTextDirection = TextDirection.Ltr;
            PlaceHolderPrefixTextDirection = TextDirection.Ltr;
            PlaceHolderSeparatorTextDirection = TextDirection.Ltr;
        }

        public PlaceHolderDictionaryValue(int placeHolderOrder, string placeHolderValue, TextDirection placeHolderValueTextDirection,
            bool placeHolderIsReadOnly, string placeHolderPrefix, TextDirection placeHolderPrefixTextDirection,
            string placeHolderSeparator, TextDirection placeHolderSeparatorTextDirection, string placeHolderDefaultValue,
            PlaceHolderType placeHolderType, bool placeHolderIsMandatory, bool placeHolderIsPrimary)
        {
            PlaceHolderOrder = placeHolderOrder;
            PlaceHolderValue = placeHolderValue;
            PlaceHolderValueTextDirection = placeHolderValueTextDirection;
            PlaceHolderIsReadOnly = placeHolderIsReadOnly;
            PlaceHolderPrefix = placeHolderPrefix;
            PlaceHolderPrefixTextDirection = placeHolderPrefixTextDirection;
            PlaceHolderSeparator = placeHolderSeparator;
            PlaceHolderSeparatorTextDirection = placeHolderSeparatorTextDirection;
            PlaceHolderDefaultValue = placeHolderDefaultValue;
            PlaceHolderType = placeHolderType;
            PlaceHolderIsMandatory = placeHolderIsMandatory;
            PlaceHolderIsPrimary = placeHolderIsPrimary;
        }

        /// <summary>Position among the placeholders; they are filled in this order.</summary>
        [DataMember]
        public int PlaceHolderOrder { get; set; }

        /// <summary>The name of the data source attribute (column, directory attribute) to read.</summary>
        [DataMember]
        public string PlaceHolderValue { get; set; }

        [DataMember]
        public TextDirection PlaceHolderValueTextDirection { get; set; }

        [DataMember]
        public bool PlaceHolderIsReadOnly { get; set; }

        /// <summary>Text put before the value, e.g. "Tel: ".</summary>
        [DataMember]
        public string PlaceHolderPrefix { get; set; }

        [DataMember]
        public TextDirection PlaceHolderPrefixTextDirection { get; set; }

        /// <summary>Text put after the value when another value follows, e.g. " | ".</summary>
        [DataMember]
        public string PlaceHolderSeparator { get; set; }

        [DataMember]
        public TextDirection PlaceHolderSeparatorTextDirection { get; set; }

        /// <summary>The value itself where the provider holds values (per-user copies, in-memory tables).</summary>
        [DataMember]
        public string PlaceHolderDefaultValue { get; set; }

        [DataMember]
        public PlaceHolderType PlaceHolderType { get; set; }

        [DataMember]
        public bool PlaceHolderIsMandatory { get; set; }

        /// <summary>Whether this attribute identifies the user (the key of GetAllUsers).</summary>
        [DataMember]
        public bool PlaceHolderIsPrimary { get; set; }
    }
}
