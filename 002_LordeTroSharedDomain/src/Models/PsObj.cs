/*
 * Holds a serializable snapshot of a PowerShell object: its string form, its properties flattened
 * to strings, and its type names. The PSObject constructor converts each property value, and the
 * indexer stores entries under upper-cased keys, so lookups ignore case.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace LordeTro.Shared.Domain.Models
{
    /// <summary>
    /// Only the two private fields and Value are serialized; MemberNames and TypeNames are rebuilt
    /// from the fields.
    /// </summary>
    [DataContract]
    public class PsObj
    {
        [DataMember]
        private IDictionary<string, string> _members;

        [DataMember]
        private List<string> _typeNames;

        public PsObj()
        {
            _members = new Dictionary<string, string>();
            _typeNames = new List<string>();
        }

        /// <summary>
        /// Reads psObject once; later changes to it do not affect this copy.
        /// </summary>
        public PsObj(PSObject psObject)
            : this()
        {
            //Append value (if it exists)
            Value = psObject.ToString();

            foreach (PSMemberInfo member in psObject.Members)
            {

                // Only plain and note properties are copied; methods and other member kinds are
                // skipped.
                if (!(member is PSProperty) && !(member is PSNoteProperty)) continue;
                if (member.Name == "SerializationData") continue;

                // A null property value is stored as a null entry, so the name still appears in
                // MemberNames.
                if (member.Value == null)
                    this[member.Name] = null;
                else if (member.Value is PSObject)
                {

                    var mVal = (PSObject)member.Value;
                    // An ArrayList becomes a '|'-joined string, e.g. items a, b, c give "a|b|c";
                    // TrimEnd also drops empty trailing items.
                    var rawProp = mVal.BaseObject as ArrayList;
                    if (rawProp != null)
                    {
                        string sVal = string.Empty;
                        //array list format -> csv format
                        foreach (var s in rawProp)
                        {
                            sVal += s + "|";
                        }
                        sVal = sVal.TrimEnd('|');
                        this[member.Name] = sVal;
                    }
                    else
                        this[member.Name] = member.Value.ToString();

                }
                else if (member.Value is System.Array)
                {
                    // Any other array of bytes is stored as Base64; arrays holding other element
                    // types are joined with '|' like an ArrayList.
                    var mVal = member.Value as System.Array;
                    // An array of bytes becomes Base64, e.g. {1, 2, 3} gives "AQID", and an empty
                    // array gives an empty string.
                    var tmpArray = new byte[mVal.Length];
                    var i = 0;
                    var allBytes = true;
                    foreach (var element in mVal)
                    {
                        if (!(element is byte)) { allBytes = false; break; }
                        var elementValue = (byte)element;
                        tmpArray[i++] = elementValue;
                    }
                    if (allBytes)
                        this[member.Name] = System.Convert.ToBase64String(tmpArray);
                    else
                        this[member.Name] = string.Join("|", mVal.Cast<object>()).TrimEnd('|');
                }
                else
                    this[member.Name] = member.Value.ToString();
            }

            // Type names keep the order PowerShell lists them in.
            _typeNames.AddRange(psObject.TypeNames);
        }

        [DataMember]
        public string Value { get; set; }

        /// <summary>
        /// Keys are upper-cased with the current culture, so "identity" and "Identity" share one
        /// entry; a null or empty key reads as null and is ignored on write.
        /// </summary>
        public string this[string index]
        {
            get
            {
                if (string.IsNullOrEmpty(index)) return null;
                var normalizedIndex = index.ToUpper();
                if (!_members.ContainsKey(normalizedIndex)) return null;
                return _members[normalizedIndex];
            }
            set
            {
                if (string.IsNullOrEmpty(index)) return;
                //do not throw exception
                var normalizedIndex = index.ToUpper();
                if (_members.ContainsKey(normalizedIndex))
                {
                    _members[normalizedIndex] = value;
                }
                else _members.Add(normalizedIndex, value);

            }
        }

        /// <summary>
        /// Returns the stored, upper-cased names, not the original spelling.
        /// </summary>
        public IEnumerable<string> MemberNames
        {
            get
            {
                return _members.Keys;
            }
        }

        public IEnumerable<string> TypeNames
        {
            get
            {
                return _typeNames;
            }
        }

        /// <summary>
        /// Returns the Identity entry when one exists, even if its value is null; otherwise falls
        /// back to the type name.
        /// </summary>
        public override string ToString()
        {
            var normalizedIndex = "Identity".ToUpper();
            if (_members.ContainsKey(normalizedIndex))
                return _members[normalizedIndex];

            return base.ToString();
        }
    }
}
