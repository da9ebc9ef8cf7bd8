using System;
using System.Runtime.Serialization;

namespace LordeTro.Signatures.Common.Models
{
    /// <summary>
    /// A user's value for one placeholder, as read from the data source before the user edits it,
    /// and whether the user may change it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PlaceHolderPreloadedValue
    {
        public PlaceHolderPreloadedValue(string placeHolderValue, bool placeHolderIsReadOnly)
        {
            PlaceHolderValue = placeHolderValue;
            PlaceHolderIsReadOnly = placeHolderIsReadOnly;
        }

        [DataMember]
        public string PlaceHolderValue { get; set; }

        [DataMember]
        public bool PlaceHolderIsReadOnly { get; set; }
    }
}
