using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LordeTro.Shared.Domain.PowerShell
{
    /// <summary>
    /// A cmdlet (or script) to run through PowerShellExecutor, with its parameters pre-filled for the
    /// cmdlet named. Every pre-filled parameter starts as "RemoveParameterFromParametersCollection", the
    /// marker BuildCmdlet leaves out, so only the values a caller sets are sent; null is sent as a clear.
    /// "ExchangeTasksServerVersion" is always present and only drives the version checks.
    /// </summary>
    [DataContract]
    [KnownType(typeof(CmdletParameter))]
    public class CmdletCommand
    {
        public const string RemoveParameter = "RemoveParameterFromParametersCollection";
        public const string ServerVersionParameter = "ExchangeTasksServerVersion";

        private const ExchangeVersions Oldest = ExchangeVersions.ExchangeServer2003;
        private const ExchangeVersions E2007 = ExchangeVersions.ExchangeServer2007;
        private const ExchangeVersions E2010 = ExchangeVersions.ExchangeServer2010;
        private const ExchangeVersions E2010Sp1 = ExchangeVersions.ExchangeServer2010Sp1;
        private const ExchangeVersions Latest = ExchangeVersions.ExchangeServerLatest;

        private static readonly string[] CustomAttributes = Enumerable.Range(1, 15).Select(i => "CustomAttribute" + i).ToArray();

        private static readonly string[] ConditionalAttributes =
            new[] { "ConditionalCompany", "ConditionalDepartment", "ConditionalStateOrProvince" }
            .Concat(Enumerable.Range(1, 15).Select(i => "ConditionalCustomAttribute" + i)).ToArray();

        /// <summary>The parameters the property pages set on every Set- cmdlet of a recipient.</summary>
        private static readonly string[] RecipientParameters = new[]
        {
            "Identity", "Alias", "SimpleDisplayName", "EmailAddresses", "EmailAddressPolicyEnabled", "ExternalEmailAddress",
            "HiddenFromAddressListsEnabled", "MailTip", "AcceptMessagesOnlyFrom", "AcceptMessagesOnlyFromDLMembers",
            "RejectMessagesFrom", "RejectMessagesFromDLMembers", "RequireSenderAuthenticationEnabled", "MaxSendSize",
            "MaxReceiveSize", "CalendarRepairDisabled", "ForceUpgrade"
        }.Concat(CustomAttributes).ToArray();

        private static readonly string[] DeliveryParameters = { "DeliverToMailboxAndForward", "ForwardingAddress", "GrantSendOnBehalfTo", "RecipientLimits" };

        private static readonly string[] MailboxParameters = new[]
        {
            "AntispamBypassEnabled", "IssueWarningQuota", "ProhibitSendQuota", "ProhibitSendReceiveQuota", "UseDatabaseQuotaDefaults",
            "RecoverableItemsQuota", "RecoverableItemsWarningQuota", "RulesQuota", "RetainDeletedItemsFor", "RetainDeletedItemsUntilBackup",
            "UseDatabaseRetentionDefaults", "RetentionPolicy", "RetentionHoldEnabled", "StartDateForRetentionHold", "EndDateForRetentionHold",
            "ManagedFolderMailboxPolicy", "ManagedFolderMailboxPolicyAllowed", "ResourceCapacity",
            "SCLDeleteEnabled", "SCLDeleteThreshold", "SCLJunkEnabled", "SCLJunkThreshold", "SCLQuarantineEnabled", "SCLQuarantineThreshold",
            "SCLRejectEnabled", "SCLRejectThreshold"
        }.Concat(DeliveryParameters).ToArray();

        /// <summary>Parameters that only some versions of Exchange have.</summary>
        private static readonly Dictionary<string, ExchangeVersions[]> ParameterVersions = new Dictionary<string, ExchangeVersions[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "RetentionPolicy", new[] { E2010, Latest } },
            { "ManagedFolderMailboxPolicy", new[] { E2007, E2010Sp1 } },
            { "ManagedFolderMailboxPolicyAllowed", new[] { E2007, E2010Sp1 } },
            { "RecoverableItemsQuota", new[] { E2010, Latest } },
            { "RecoverableItemsWarningQuota", new[] { E2010, Latest } },
            { "CalendarRepairDisabled", new[] { E2010Sp1, Latest } },
            { "MailTip", new[] { E2010, Latest } },
            { "ECPEnabled", new[] { E2010, Latest } },
            { "OwaMailboxPolicy", new[] { E2010, Latest } },
            { "Shared", new[] { E2010Sp1, Latest } }
        };

        /// <summary>
        /// Scripts the commands stand for. GetSetUserThumbnail reads a recipient's picture (one output
        /// object per byte) or replaces it with the file given, clearing it when no file is given.
        /// </summary>
        private const string UserThumbnailScript =
            "param($DistinguishedName, $OriginatingServer, $Credential, $ThumbnailFunction, $ThumbnailFullPath)\n" +
            "if ($ThumbnailFunction -eq 'Get') {\n" +
            "    $photo = Export-RecipientDataProperty -Identity $DistinguishedName -Picture -DomainController $OriginatingServer\n" +
            "    $photo.FileData\n" +
            "}\n" +
            "elseif ($ThumbnailFullPath) {\n" +
            "    $data = Get-Content -Path $ThumbnailFullPath -Encoding Byte -ReadCount 0\n" +
            "    Import-RecipientDataProperty -Identity $DistinguishedName -Picture -FileData $data -DomainController $OriginatingServer\n" +
            "}\n" +
            "else {\n" +
            "    Import-RecipientDataProperty -Identity $DistinguishedName -Picture -FileData $null -DomainController $OriginatingServer\n" +
            "}\n";

        private sealed class Definition
        {
            public string Text;
            public bool IsScript;
            public bool RequiresSnapin = true;
            public ExchangeVersions Min = E2007;
            public ExchangeVersions Max = Latest;
            public string IdentityParameter = "Identity";
            public string[] Parameters = new string[0];
        }

        private static readonly Dictionary<string, Definition> Definitions = new Dictionary<string, Definition>(StringComparer.OrdinalIgnoreCase)
        {
            { "Set-ExecutionPolicy", new Definition { RequiresSnapin = false, Min = Oldest, IdentityParameter = null, Parameters = new[] { "ExecutionPolicy", "Scope", "Force", "ErrorAction" } } },
            { "Connect-ExchangeServer", new Definition { RequiresSnapin = false, Min = E2010, IdentityParameter = null, Parameters = new[] { "Auto", "ServerFQDN", "Credential" } } },
            { "ConnectExchangeOnline", new Definition { Text = "Connect-ExchangeOnline", RequiresSnapin = false, Min = Oldest, IdentityParameter = null, Parameters = new[] { "Credential" } } },
            { "ConnectMsolService", new Definition { Text = "Connect-MsolService", RequiresSnapin = false, Min = Oldest, IdentityParameter = null, Parameters = new[] { "Credential" } } },
            { "Get-SingleRecipient", new Definition { Text = "Get-Recipient" } },
            { "Get-Recipient", new Definition { Parameters = new[] { "RecipientPreviewFilter", "OrganizationalUnit", "PropertySet", "ResultSize" } } },
            { "Get-User", new Definition { Parameters = new[] { "RecipientTypeDetails", "OrganizationalUnit", "ResultSize" } } },
            { "Get-Group", new Definition { Parameters = new[] { "Filter", "ResultSize" } } },
            { "Get-Mailbox", new Definition { Parameters = new[] { "ResultSize" } } },
            { "Get-CASMailbox", new Definition { Parameters = new[] { "ResultSize" } } },
            { "Get-RemoteMailbox", new Definition { Min = E2010Sp1, Parameters = new[] { "ResultSize" } } },
            { "Get-MailUser", new Definition { Parameters = new[] { "ResultSize" } } },
            { "Get-MailContact", new Definition { Parameters = new[] { "ResultSize" } } },
            { "Get-DistributionGroup", new Definition { Parameters = new[] { "ResultSize" } } },
            { "Get-DynamicDistributionGroup", new Definition { Parameters = new[] { "ResultSize" } } },
            { "Get-MailboxStatistics", new Definition() },
            { "Get-MailboxAutoReplyConfiguration", new Definition { Min = E2010 } },
            { "Set-MailboxAutoReplyConfiguration", new Definition { Min = E2010, Parameters = new[] { "AutoReplyState", "StartTime", "EndTime", "InternalMessage", "ExternalMessage" } } },
            { "Get-ActiveSyncDeviceStatistics", new Definition { IdentityParameter = "Mailbox" } },
            { "Get-UserPrincipalNamesSuffix", new Definition { IdentityParameter = null } },
            { "Get-AcceptedDomain", new Definition() },
            { "Get-MailboxPermission", new Definition { Parameters = new[] { "User" } } },
            { "Add-MailboxPermission", new Definition { Parameters = new[] { "User", "AccessRights", "Deny", "InheritanceType" } } },
            { "Remove-MailboxPermission", new Definition { Parameters = new[] { "User", "AccessRights", "Deny", "InheritanceType" } } },
            { "Set-Mailbox", new Definition { Parameters = RecipientParameters.Concat(MailboxParameters).ToArray() } },
            { "Set-RemoteMailbox", new Definition { Min = E2010Sp1, Parameters = RecipientParameters.Concat(DeliveryParameters).ToArray() } },
            { "Set-MailUser", new Definition { Parameters = RecipientParameters } },
            { "Set-MailContact", new Definition { Parameters = RecipientParameters } },
            { "Set-DistributionGroup", new Definition { Parameters = RecipientParameters } },
            { "Set-DynamicDistributionGroup", new Definition { Parameters = RecipientParameters.Concat(ConditionalAttributes).Concat(new[] { "IncludedRecipients", "RecipientFilter", "RecipientContainer" }).ToArray() } },
            { "Set-CASMailbox", new Definition { Parameters = new[] { "ActiveSyncEnabled", "ActiveSyncMailboxPolicy", "ECPEnabled", "ImapEnabled", "MAPIBlockOutlookNonCachedMode", "MAPIBlockOutlookRpcHttp", "MAPIBlockOutlookVersions", "MAPIEnabled", "OWAEnabled", "OwaMailboxPolicy", "PopEnabled" } } },
            { "Connect-Mailbox", new Definition { Parameters = new[] { "Database", "User", "Alias", "Equipment", "Room", "Shared" } } },
            { "Remove-Mailbox", new Definition { Parameters = new[] { "Database", "StoreMailboxIdentity", "Permanent", "Confirm" } } },
            { "GetSetUserThumbnail", new Definition { Text = UserThumbnailScript, IsScript = true, RequiresSnapin = false, Min = E2010Sp1, IdentityParameter = null, Parameters = new[] { "DistinguishedName", "OriginatingServer", "Credential", "ThumbnailFunction", "ThumbnailFullPath" } } },
            { "Show Disconnected Mailboxes", new Definition { Text = "Get-MailboxStatistics -Server:\"*\" | Where-Object {$_.DisconnectDate -ne $null}", IsScript = true, RequiresSnapin = false, IdentityParameter = null } },
            { "Clean Mailbox Databases", new Definition { Text = "Get-MailboxDatabase | Clean-MailboxDatabase", IsScript = true, RequiresSnapin = false, IdentityParameter = null } }
        };

        public CmdletCommand()
        {
            CmdletParameters = new Dictionary<string, CmdletParameter>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A known cmdlet or action name gets its text and parameters; any other text with a space or a
        /// pipe in it is run as a script, and any other name as a cmdlet that takes -Identity.
        /// </summary>
        public CmdletCommand(string identity, string actionName, string cmdletNameOrScript, ExchangeVersions objectServerVersion) : this()
        {
            ActionName = actionName;
            CmdletName = cmdletNameOrScript;
            ObjectServerVersion = objectServerVersion;

            Definition definition;
            if (!Definitions.TryGetValue(cmdletNameOrScript ?? string.Empty, out definition))
            {
                bool isScript = cmdletNameOrScript != null && cmdletNameOrScript.IndexOfAny(new[] { ' ', '|', ';', '\n' }) >= 0;
                definition = new Definition { IsScript = isScript, RequiresSnapin = !isScript, IdentityParameter = isScript ? null : "Identity" };
            }

            CmdletText = definition.Text ?? (Definitions.ContainsKey(cmdletNameOrScript ?? string.Empty) ? Definitions.Keys.First(k => k.Equals(cmdletNameOrScript, StringComparison.OrdinalIgnoreCase)) : cmdletNameOrScript);
            IsScript = definition.IsScript;
            RequiresSnapin = definition.RequiresSnapin;
            CmdletMinSupportedVersion = definition.Min;
            CmdletMaxSupportedVersion = definition.Max;

            AddParameter(ServerVersionParameter, objectServerVersion);
            if (definition.IdentityParameter != null)
                AddParameter(definition.IdentityParameter, string.IsNullOrEmpty(identity) ? RemoveParameter : identity);
            foreach (var name in definition.Parameters)
                AddParameter(name, RemoveParameter);
        }

        private void AddParameter(string name, object value)
        {
            if (CmdletParameters.ContainsKey(name)) return;
            ExchangeVersions[] range;
            if (!ParameterVersions.TryGetValue(name, out range)) range = new[] { Oldest, Latest };
            CmdletParameters.Add(name, new CmdletParameter(name, value, CmdletText, false, false, range[0], range[1]));
        }

        [DataMember]
        public string ActionName { get; set; }

        /// <summary>The name the command was created with, such as "Set-MailBox" or "GetSetUserThumbnail".</summary>
        [DataMember]
        public string CmdletName { get; set; }

        /// <summary>What BuildCmdlet runs: the cmdlet name, or the script text.</summary>
        [DataMember]
        public string CmdletText { get; set; }

        [DataMember]
        public bool IsScript { get; set; }

        /// <summary>An Exchange cmdlet, which against an Exchange 2007 object runs through that version's snap-in.</summary>
        [DataMember]
        public bool RequiresSnapin { get; set; }

        [DataMember]
        public bool IsBackwardsCompatible { get; set; }

        /// <summary>The version of the server that holds the object the command acts on.</summary>
        [DataMember]
        public ExchangeVersions ObjectServerVersion { get; set; }

        [DataMember]
        public ExchangeVersions CmdletMinSupportedVersion { get; set; }

        [DataMember]
        public ExchangeVersions CmdletMaxSupportedVersion { get; set; }

        [DataMember]
        public Dictionary<string, CmdletParameter> CmdletParameters { get; private set; }

        public override string ToString()
        {
            return CmdletText;
        }
    }
}
