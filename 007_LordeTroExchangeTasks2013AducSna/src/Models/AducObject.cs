/*
 * Models one directory object selected in the snap-in and fills it with recipient data from an
 * Exchange connection. Values returned by PowerShell are merged into a private string dictionary,
 * and the typed properties (Id, alias, recipient types, Type, display name, server version) are
 * then read back out of it. GetRecipientProperties and PopulateProperties both run this
 * merge-then-read step. PopulateProperties can then run cmdlets chosen by recipient type and merge
 * their first result on top. Only GetRecipientProperties then calls NonExchangeProperties, which
 * uses the class in Type when no recipient type is known.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using ExchDomain = LordeTro.Shared.Domain;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Models
{
    /// <summary>
    /// Implements both the Exchange object and search result interfaces over the same
    /// dictionary-backed state.
    /// </summary>
    public class AducObject : IExchangeObject, IObjectSearchResult
    {
        /// <summary>
        /// Holds every member read from PowerShell results, keyed by the member name as given; a
        /// later result overwrites an earlier value under the same key.
        /// </summary>
        private readonly Dictionary<string, string> _additionalProperties;
        private string _id;

        /// <summary>
        /// Alias for Id: reading returns Id and writing goes through the Id setter, so it can also
        /// set OriginalDistinguishedName.
        /// </summary>
        public string AdditionalDisplayInfo
        {
            get { return Id; }
            set { Id = value; }
        }

        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                // OriginalDistinguishedName is set only while it is still null or empty, so the
                // first Id assigned wins and later Id changes leave it alone.
                if (string.IsNullOrEmpty(OriginalDistinguishedName))
                {
                    // For a value with slashes only the text after the last one is kept, e.g.
                    // "corp.local/Users/Jane" gives "Jane"; a value with no slash is copied whole.
                    OriginalDistinguishedName = value.Contains("/") ? value.Substring(value.LastIndexOf('/') + 1) : value;
                }
            }
        }

        public string DisplayName { get; set; }

        public ObjectClasses Type { get; set; }

        public string ExObjectName { get; set; }

        public string ExObjectIdentity { get; set; }

        public string ExchangeAlias { get; set; }

        public RecipientType RecipientDisplayType { get; set; }

        public RecipientTypeDetails RecipientTypeDetails { get; set; }

        public ExchangeVersions ServerVersion { get; set; }

        public string OriginalDistinguishedName { get; set; }

        public string GetProperty(string propertyName)
        {
            // The name is upper-cased before the lookup, so it matches only a key stored in that
            // upper-case form; a missing key gives null rather than throwing.
            string propertyKey = propertyName.ToUpper();
            if (_additionalProperties.ContainsKey(propertyKey))
            {
                return _additionalProperties[propertyKey];
            }
            return null;
        }

        public bool IsLegacyExchange
        {
            get { return RecipientTypeDetails == RecipientTypeDetails.LegacyMailbox; }
        }

        public bool IsHiddenFromGal
        {
            get
            {
                string property = GetProperty("HiddenFromAddressListsEnabled");
                // Null or empty means not hidden; otherwise Convert.ToBoolean accepts "True" or
                // "False" in any case and throws FormatException on other text.
                return !String.IsNullOrEmpty(property) && Convert.ToBoolean(property);
            }
        }

        public bool IsArchiveEnabled
        {
            // Only presence counts: any non-empty ArchiveName makes this true.
            get { return !String.IsNullOrEmpty(GetProperty("ArchiveName")); }
        }

        public bool ForceUpgrade { get; set; }

        public void GetRecipientProperties(IExchangeConnection exchangeConnection)
        {
            IEnumerable<PsObj> resultSet = exchangeConnection.GetRecipientProperties(this);

            if (resultSet != null)
            {
                // Every returned object is merged and the typed fields are re-read after each one,
                // so with several results the merged state after the last one decides the fields.
                foreach (var psObj in resultSet)
                {
                    PopulatePropertiesFromPs(psObj);
                    Id = GetProperty("Identity");
                    ExObjectIdentity = GetProperty("Identity");
                    ExchangeAlias = GetProperty("Alias");
                    RecipientDisplayType = GetProperty("RecipientType").ToRecipientType();
                    RecipientTypeDetails = GetProperty("RecipientTypeDetails").ToRecipientTypeDetails();
                    Type = RecipientDisplayType.ToObjectClass();
                    DisplayName = GetProperty("DisplayName");
                    ExObjectName = GetProperty("name");
                    ServerVersion = LordeTro.ExchangeTasks.Properties.Settings.Default.ExchangeVersion;
                }
            }


            // Runs even when resultSet is null, so the fallback from Type still applies when the
            // connection returns nothing.
            NonExchangeProperties();


        }
        private void NonExchangeProperties()
        {
            // Only applies while no recipient type is known; Type values other than Computer, User
            // and Group leave the recipient type Unknown and skip the display-name step below.
            if (RecipientDisplayType == RecipientType.Unknown)
            {
                switch (Type)
                {
                    case ObjectClasses.Computer:
                        RecipientDisplayType = RecipientType.Computer;
                        RecipientTypeDetails = RecipientTypeDetails.Computer;
                        break;
                    case ObjectClasses.User:
                        RecipientDisplayType = RecipientType.NonExchangeUser;
                        RecipientTypeDetails = RecipientTypeDetails.NonExchangeUser;
                        break;
                    case ObjectClasses.Group:
                        RecipientDisplayType = RecipientType.NonExchangeGroup;
                        RecipientTypeDetails = RecipientTypeDetails.NonExchangeGroup;
                        break;
                }

                // Derives the display name from the first RDN of a DN-shaped Id, e.g. "CN=Jane
                // Doe,OU=Staff,DC=corp" gives "Jane Doe"; an Id not starting with "CN=" or without
                // a comma keeps the current DisplayName.
                if (RecipientDisplayType != RecipientType.Unknown && Id.StartsWith("CN=") && Id.Contains(","))
                {
                    DisplayName = Id.Remove(Id.IndexOf(",")).Replace("CN=", "");
                }
            }
        }
        

        public AducObject()
            : base()
        {
            // The dictionary exists only once this constructor has run, and GetProperty and both
            // populate methods read or write it.
            _additionalProperties = new Dictionary<string, string>();
        }

        public void PopulateProperties(PsObj psObj, IExchangeConnection exchangeConnection)
        {
            // Same read-back sequence as in GetRecipientProperties; Type is derived from the
            // recipient type here and NonExchangeProperties is not called.
            PopulatePropertiesFromPs(psObj);
            Id = GetProperty("Identity");
            ExObjectIdentity = GetProperty("Identity");
            ExchangeAlias = GetProperty("Alias");
            RecipientDisplayType = GetProperty("RecipientType").ToRecipientType();
            RecipientTypeDetails = GetProperty("RecipientTypeDetails").ToRecipientTypeDetails();
            Type = RecipientDisplayType.ToObjectClass();
            DisplayName = GetProperty("DisplayName");
            ExObjectName = GetProperty("name");
            ServerVersion = LordeTro.ExchangeTasks.Properties.Settings.Default.ExchangeVersion;

            // With no connection only the values in psObj are used and no follow-up cmdlets run.
            if (exchangeConnection == null)
                return;

            // One branch picks follow-up cmdlets for this Id from RecipientTypeDetails; any type
            // not listed adds none, so the loop below does nothing.
            var commands = new List<CmdletCommand>();
            if (RecipientTypeDetails == RecipientTypeDetails.UserMailbox ||
                RecipientTypeDetails == RecipientTypeDetails.DiscoveryMailbox ||
                RecipientTypeDetails == RecipientTypeDetails.SchedulingMailbox ||
                RecipientTypeDetails == RecipientTypeDetails.SharedMailbox
                )
            {

                commands.Add(new CmdletCommand(Id, "Get-MailBox", "Get-MailBox", ServerVersion));
                commands.Add(new CmdletCommand(Id, "Get-CASMailBox", "Get-CASMailBox", ServerVersion));
            }
            else if (RecipientTypeDetails == RecipientTypeDetails.RemoteDiscoveryMailbox ||
                     RecipientTypeDetails == RecipientTypeDetails.RemoteRoomMailbox ||
                     RecipientTypeDetails == RecipientTypeDetails.RemoteSharedMailbox)
            {
                commands.Add(new CmdletCommand(Id, "Get-RemoteMailbox", "Get-RemoteMailbox", ServerVersion));
            }
            else if (RecipientTypeDetails == RecipientTypeDetails.MailUser)
            {
                commands.Add(new CmdletCommand(Id, "Get-MailUser", "Get-MailUser", ServerVersion));
            }
            else if (RecipientTypeDetails == RecipientTypeDetails.MailContact)
            {
                commands.Add(new CmdletCommand(Id, "Get-MailContact", "Get-MailContact", ServerVersion));
            }
            else if (RecipientTypeDetails == RecipientTypeDetails.GroupMailbox ||
                     RecipientTypeDetails == RecipientTypeDetails.MailUniversalDistributionGroup)
            {
                commands.Add(new CmdletCommand(Id, "Change Alias and Simple Display Name", "Get-DistributionGroup", ServerVersion));
                commands.Add(new CmdletCommand(Id, "Get-Group", "Get-Group", ServerVersion));
            }
            else if (RecipientTypeDetails == RecipientTypeDetails.DynamicDistributionGroup)
            {
                commands.Add(new CmdletCommand(Id, "Get-DynamicDistributionGroup", "Get-DynamicDistributionGroup",
                                               ServerVersion));
            }

            foreach (var cmdlet in commands)
            {
                // Each cmdlet runs in the order it was added, so a later cmdlet's values overwrite
                // an earlier one's for the same member names.
                var pResultSet = exchangeConnection.RunCmdlet(cmdlet, true, null);

                // Only the first object of a non-empty result is merged; its members update the
                // dictionary, but the typed fields set above are not re-read from them.
                if (pResultSet != null && pResultSet.Any())
                {
                    PopulatePropertiesFromPs(pResultSet.First());
                }
            }
        }

        private static long GetObjectSize(object obj)
        {
            var bf = new BinaryFormatter();
            var ms = new MemoryStream();
            bf.Serialize(ms, obj);
            var objSize = ms.Length;
            ms.Dispose();
            return objSize;
        }

        private void PopulatePropertiesFromPs(PsObj psObj)
        {
            // Members are upserted: an existing key takes the new value and a new key is added.
            foreach (string memberName in psObj.MemberNames)
            {
                if (_additionalProperties.ContainsKey(memberName))
                {
                    _additionalProperties[memberName] = psObj[memberName];
                }
                else
                {
                    _additionalProperties.Add(memberName, psObj[memberName]);
                }
            }
        }





    }
}
