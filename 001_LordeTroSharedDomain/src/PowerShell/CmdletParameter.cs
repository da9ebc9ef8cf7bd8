using System.Runtime.Serialization;

namespace LordeTro.Shared.Domain.PowerShell
{
    /// <summary>
    /// The KnownType entries let DataContractSerializer round-trip CmdletParameterValue, which is
    /// typed as object, when it holds a string array, an ArrayList or an ExchangeVersions value;
    /// storing any other non-primitive type there would fail at serialization unless it is added
    /// here.
    /// </summary>
    [DataContract]
    [KnownType(typeof(string[]))]
    [KnownType(typeof(System.Collections.ArrayList))]
    [KnownType(typeof(ExchangeVersions))]
    public sealed class CmdletParameter
    {
        /// <summary>
        /// The parameterless constructor is kept so the type can be built without arguments; the
        /// data contract serializer itself does not run constructors when reading.
        /// </summary>
        public CmdletParameter()
        {
        }

        /// <summary>
        /// The constructor does no validation, so a null name, a null value or a minimum version
        /// above the maximum is stored exactly as given.
        /// </summary>
        public CmdletParameter(string cmdletParameterName, object cmdletParameterValue, string cmdletCommandName,
            bool cmdletParameterIsRequired, bool cmdletParameterCanApplyToAll,
            ExchangeVersions cmdletParameterMinSupportedVersion, ExchangeVersions cmdletParameterMaxSupportedVersion,
            bool ignoreForCommon = false)
        {
            this.CmdletParameterName = cmdletParameterName;
            this.CmdletParameterIsRequired = cmdletParameterIsRequired;
            this.CmdletParameterValue = cmdletParameterValue;
            this.CmdletCommandName = cmdletCommandName;
            this.CmdletParameterCanApplyToAll = cmdletParameterCanApplyToAll;
            this.CmdletParameterMinSupportedVersion = cmdletParameterMinSupportedVersion;
            this.CmdletParameterMaxSupportedVersion = cmdletParameterMaxSupportedVersion;
            // This defaults to false, so callers that omit the argument keep the parameter when
            // common parameters are applied.
            this.CmdletParameterIgnoreForCommon = ignoreForCommon;
        }

        private string _cmdletCommandName;

        private bool _cmdletParameterCanApplyToAll;

        private bool _cmdletParameterignoreForCommon;

        private bool _cmdletParameterIsRequired;

        private string _cmdletParameterName;
        private ExchangeVersions _cmdletParameterMaxSupportedVersion;

        private ExchangeVersions _cmdletParameterMinSupportedVersion;

        /// <summary>
        /// Because this is an object, a caller may hold a single value or a collection of values,
        /// and the getter hands back the same instance with no copy.
        /// </summary>
        private object _cmdletParameterValue;

        /// <summary>
        /// If true, this parameter will be ignored when applying the common parameters to cmdlets processed during account creation
        /// </summary>
        [DataMember]
        public bool CmdletParameterIgnoreForCommon
        {
            get
            {
                return this._cmdletParameterignoreForCommon;
            }
            set
            {
                this._cmdletParameterignoreForCommon = value;
            }
        }

        /// <summary>
        /// The actual name of the parameter in the cmdlet
        /// </summary>
        [DataMember]
        public string CmdletParameterName
        {
            get
            {
                return this._cmdletParameterName;
            }
            set
            {
                this._cmdletParameterName = value;
            }
        }

        /// <summary>
        /// The value(s) that will be assigned to the parameter
        /// </summary>
        [DataMember]
        public object CmdletParameterValue
        {
            get
            {
                return this._cmdletParameterValue;
            }
            set
            {
                this._cmdletParameterValue = value;
            }
        }

        /// <summary>
        /// The name of the cmdlet to which the parameter will be applied
        /// </summary>
        [DataMember]
        public string CmdletCommandName
        {
            get
            {
                return this._cmdletCommandName;
            }
            set
            {
                this._cmdletCommandName = value;
            }
        }

        /// <summary>
        /// Indicates if this parameter is required for the cmdlet.
        /// </summary>
        [DataMember]
        public bool CmdletParameterIsRequired
        {
            get
            {
                return this._cmdletParameterIsRequired;
            }
            set
            {
                this._cmdletParameterIsRequired = value;
            }
        }

        /// <summary>
        /// Indicates if this parameter is can be set for all users during provisioning of a new user
        /// If so, a command like the following will be built:
        /// Set-CASMailbox user -CalendarVersionStoreDisabled $false -POP3Enabled $false
        /// </summary>
        [DataMember]
        public bool CmdletParameterCanApplyToAll
        {
            get
            {
                return this._cmdletParameterCanApplyToAll;
            }
            set
            {
                this._cmdletParameterCanApplyToAll = value;
            }
        }

        /// <summary>
        /// Represents the lowest version of Exchange that supports this cmdlet parameter
        /// </summary>
        [DataMember]
        public ExchangeVersions CmdletParameterMinSupportedVersion
        {
            get
            {
                return this._cmdletParameterMinSupportedVersion;
            }
            set
            {
                this._cmdletParameterMinSupportedVersion = value;
            }
        }

        /// <summary>
        /// Represents the highest version of Exchange that supports this cmdlet parameter
        /// </summary>
        [DataMember]
        public ExchangeVersions CmdletParameterMaxSupportedVersion
        {
            get
            {
                return this._cmdletParameterMaxSupportedVersion;
            }
            set
            {
                this._cmdletParameterMaxSupportedVersion = value;
            }
        }

        /// <summary>
        /// This returns the parameter name only, so two instances for different commands or values
        /// show the same text, and a null name yields null.
        /// </summary>
        public override string ToString()
        {
            return this._cmdletParameterName;
        }
    }
}
