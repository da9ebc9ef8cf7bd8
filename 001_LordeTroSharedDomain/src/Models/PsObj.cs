using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace LordeTro.Shared.Domain.Models
{
    /// <summary>
    ///     A serializable Powershell object helper.
    /// </summary>
    [DataContract]
    public class PsObj
    {
        /// <summary>
        ///     List that holds properties and their values of this instance.
        /// </summary>
        [DataMember]
        private IDictionary<String, String> _members;

        /// <summary>
        ///     List that holds type names of this instance.
        /// </summary>
        [DataMember]
        private List<String> _typeNames;

        /// <summary>
        ///     Constructor: Instantiates the <see cref="PsObj" /> class.
        /// </summary>
        public PsObj()
        {
            // Both collections are created here, so the indexer and the enumerations never see
            // null after default construction.
            _members = new Dictionary<String, String>();
            _typeNames = new List<String>();
        }

        /// <summary>
        ///     Constructor: Instantiates the <see cref="PsObj" /> class.
        /// </summary>
        /// <param name="psObject">
        ///     The <see cref="PSObject" /> to wrap.
        /// </param>
        public PsObj(PSObject psObject)
            : this()
        {
            // The text form is taken before the members are copied and does not change if members
            // are set later.
            Value = psObject.ToString();

            // Only properties and note properties are copied; methods, script properties and alias
            // properties are left out.
            foreach (PSMemberInfo member in psObject.Members) {
                if (!(member is PSProperty || member is PSNoteProperty))
                    continue;

                // This member is skipped so that the nested serialization payload is not flattened
                // into a string.
                if (member.Name == "SerializationData")
                    continue;

                // A null value is stored under its key, so the name still appears in MemberNames.
                if (member.Value == null) {
                    this[member.Name] = null;
                } else if (member.Value is PSObject) {
                    // Only an ArrayList wrapped in a PSObject is joined; other wrapped values fall
                    // back to ToString.
                    var nested = ((PSObject)member.Value).BaseObject as ArrayList;
                    if (nested != null) {
                        var list = String.Empty;
                        foreach (var obj in nested) {
                            // Items are joined with '|', for example {a, b} becomes "a|b|" before
                            // trimming.
                            list += obj + "|";
                        }
                        // TrimEnd removes every trailing '|', including any that belonged to the
                        // last item itself.
                        list = list.TrimEnd(new[] {'|'});
                        this[member.Name] = list;
                    } else
                        this[member.Name] = member.Value.ToString();
                } else if (member.Value is Array) {
                    // convert array to byte array and convert that to base64 string
                    var memberAsArray = member.Value as Array;

                    // Only an array of bytes is stored as Base64; an array of any other element
                    // type is joined with '|' like an ArrayList.
                    var bytesArray = new Byte[memberAsArray.Length];
                    var iter = 0;
                    var allBytes = true;
                    foreach (var val in memberAsArray) {
                        if (!(val is Byte)) { allBytes = false; break; }
                        var bval = (Byte)val;
                        bytesArray[iter++] = bval;
                    }

                    // For example the bytes {1, 2, 3} are stored as "AQID".
                    if (allBytes)
                        this[member.Name] = Convert.ToBase64String(bytesArray);
                    else
                        this[member.Name] = string.Join("|", memberAsArray.Cast<object>()).TrimEnd('|');
                } else
                    this[member.Name] = member.Value.ToString();
            }

            // Type names keep the order the PSObject reports them in, most derived first.
            _typeNames.AddRange(psObject.TypeNames);
        }

        /// <summary>
        ///     Gets or sets the value for the wrapped object.
        /// </summary>
        /// <value>
        ///     Always a <c>String</c> value.
        /// </value>
        [DataMember]
        public String Value { get; set; }

        /// <summary>
        ///     An Indexer that returns the properties and their values from
        ///     the <see cref="_members" /> list.
        ///     It is case insensitive, therefore obj["aaa"] is the same as
        ///     calling obj["AAA"].
        /// </summary>
        /// <param name="index">
        ///     The property string value to retrieve.
        /// </param>
        /// <value>
        ///     A <c>String</c> value if the property is found, otherwise <c>null</c>.
        /// </value>
        public String this[String index]
        {
            // Keys are stored upper-cased, so lookups match regardless of the caller's casing.
            get
            {
                // A null or empty name never matches, and the getter returns null.
                if (String.IsNullOrEmpty(index))
                    return (null);

                // ToUpper uses the current culture; a key stored under one culture may not be
                // found under another.
                var key = index.ToUpper();
                // Null is returned both for an unknown name and for a name stored with a null
                // value.
                return (!_members.ContainsKey(key) ? null : _members[key]);
            }
            // Setting an existing key overwrites it; names that differ only in case share one
            // entry.
            set
            {
                // A null or empty name is ignored without an error.
                if (String.IsNullOrEmpty(index))
                    return;

                // The same upper-casing as the getter keeps the two in step.
                var key = index.ToUpper();

                // Adding without this check would throw on a duplicate key.
                if (_members.ContainsKey(key))
                    _members[key] = value;
                else
                    _members.Add(key, value);
            }
        }

        /// <summary>
        ///     Gets a list of all property names known by this instance.
        /// </summary>
        /// <value>
        ///     An <c>IEnumerable&lt;string&gt;</c> value.
        /// </value>
        public IEnumerable<String> MemberNames { get { return _members.Keys; } }

        /// <summary>
        ///     Gets all the type names that represent this instance.
        /// </summary>
        /// <value>
        ///     An <c>IEnumerable&lt;string&gt;</c> value.
        /// </value>
        public IEnumerable<String> TypeNames { get { return (_typeNames); } }

        #region Overrides

        /// <summary>
        ///     Overridden method.
        /// </summary>
        /// <returns>
        ///     See MSDN for more information.
        /// </returns>
        public override string ToString()
        {
            // The Identity member is preferred as the display text; without it the type name is
            // returned.
            if (!_members.ContainsKey("Identity".ToUpper()))
                return (base.ToString());

            // Uses the same upper-cased key the indexer stores under.
            return (_members["Identity".ToUpper()]);
        }

        #endregion
    }
}
