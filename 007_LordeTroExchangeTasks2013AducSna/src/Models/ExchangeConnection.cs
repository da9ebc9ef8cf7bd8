/*
 * Connects this process to a local WCF duplex service that runs Exchange PowerShell and wraps that
 * service as an Exchange connection. The constructor builds a net.tcp channel whose port and path
 * come from a process id. Cmdlet, command and property calls are forwarded to that proxy.
 * Searchers either query Active Directory over LDAP or, for DirSync connection types, run
 * Get-Recipient remotely. The service pushes search results back through the callback methods,
 * which hand them to whichever searcher was created last.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks2013.AducSnapin.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.ActiveDirectory;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.Models.ObjectSearchers;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Models
{
    public class ExchangeConnection : IExchangeConnection, IRemotePowerShellCallback
    {
        /// <summary>
        /// WCF channel to the service. It is created once in the constructor and stays null if
        /// construction fails before CreateChannel.
        /// </summary>
        private readonly IRemotePowerShellService _proxy;
        /// <summary>
        /// Set by each GetSearcherBy* / GetSearcherRetentionPolicies call, so only the most
        /// recently created remote searcher receives OnDataReady and OnDataEnd pushes.
        /// </summary>
        private OnDataReadyDelegate _onDataReadyCallback;
        private OnDataEndDelegate _onDataEndCallback;
        /// <summary>
        /// Single handler kept by SubscribeConnectionFailure; a later subscription replaces the
        /// earlier one.
        /// </summary>
        private EventHandler _onDisconnected;

        /// <summary>
        /// Policy names passed only to the searcher built by GetSearcherRetentionPolicies, as its
        /// filter argument.
        /// </summary>
        private readonly StringCollection _filterRetentionPolicy = new StringCollection
            {
                "ArbitrationMailbox",
                "Default Archive Policy",
                "Default Archive and Retention Policy"
            };

        public ExchangeConnection(int processId, string instanceId = "Default")
        {
            // Any exception here is logged and swallowed, so construction never throws. If the
            // failure comes before CreateChannel, the proxy stays null. If GetConnectionType
            // fails, ConnectionType keeps its default value.
            try
            {
                Id = instanceId;
                // Size limits are raised to int.MaxValue so large PowerShell result sets fit in
                // one message. ReceiveTimeout is TimeSpan.MaxValue so an idle session is never
                // dropped for inactivity between commands.
                var binding = new System.ServiceModel.NetTcpBinding()
                {
                    MaxReceivedMessageSize = int.MaxValue,
                    ReaderQuotas =
                        {
                            MaxStringContentLength = int.MaxValue
                        },
                    CloseTimeout = new TimeSpan(0, 1, 0),
                    OpenTimeout = new TimeSpan(0, 1, 0),
                    ReceiveTimeout = TimeSpan.MaxValue,
                    SendTimeout = new TimeSpan(0, 1, 0)
                };

                var factory = new System.ServiceModel.DuplexChannelFactory<IRemotePowerShellService>(this,
                                                       binding,
                                                       new System.ServiceModel.EndpointAddress(string.Format("net.tcp://localhost:{0}/ub{1}/ExchangeTasksService", 49152 + (processId % 16384), processId)));
                // Raises the serializer's object-graph item limit on every contract operation that
                // has a DataContractSerializer behavior, so deep result graphs are not rejected.
                // This has to happen before CreateChannel.
                foreach (var op in factory.Endpoint.Contract.Operations)
                {
                    var dataContractBehavior = op.Behaviors.Find<System.ServiceModel.Description.DataContractSerializerOperationBehavior>();

                    if (dataContractBehavior != null)
                    {
                        dataContractBehavior.MaxItemsInObjectGraph = 16777216;
                    }
                }
                _proxy = factory.CreateChannel();
                ((System.ServiceModel.ICommunicationObject)_proxy).Faulted += ExchangeConnection_Faulted;
                // First remote call. It decides which search path every GetSearcher* method and
                // GetRecipientProperties takes.
                ConnectionType = _proxy.GetConnectionType();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ExchangeConnection constructor");
            }
        }

        /// <summary>
        /// Only logs the fault. Nothing reconnects, and later calls on the faulted proxy fail in
        /// the caller.
        /// </summary>
        private void ExchangeConnection_Faulted(object sender, EventArgs e)
        {
            Logger.Instance.WriteToLogFile("ExchangeConnection_Faulted");
        }

        public void Close()
        {
            if (_proxy == null) return;
            var client = _proxy as System.ServiceModel.ICommunicationObject;
            if (client == null) return;
            // Calling Close on a Faulted channel throws, so only an open or opening channel is
            // closed. A null proxy, as left by a failed constructor, returns early.
            // Mono's WCF never completes the close handshake of a TCP session channel (Close waits
            // for the service's end record until it times out), so the channel is aborted: the
            // socket closes at once and the service drops the session.
            if (client.State == System.ServiceModel.CommunicationState.Opened || client.State == System.ServiceModel.CommunicationState.Opening)
                client.Abort();
        }

        /// <summary>
        /// Escapes LDAP filter metacharacters as a backslash plus two hex digits, so user input
        /// cannot change the filter's structure. For example, "a*(b)" becomes "a\2a\28b\29". Null
        /// or empty input is returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            var escaped = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append(@"\5c");
                        break;
                    case '*':
                        escaped.Append(@"\2a");
                        break;
                    case '(':
                        escaped.Append(@"\28");
                        break;
                    case ')':
                        escaped.Append(@"\29");
                        break;
                    case '\0':
                        escaped.Append(@"\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }
            return escaped.ToString();
        }

        #region Implementation of IExchangeConnection

        public string Id { get; set; }
        public bool IsExchangeOnline { get; set; }
        public ConnectionType ConnectionType { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public IObjectSearcher GetSearcherExchangeObjects()
        {
            // DirSync connection types have no usable local directory filter, so the search runs
            // remotely through Get-Recipient. Other types use an LDAP filter whose {0} receives
            // the searched name.
            if (ConnectionType == ConnectionType.DirSyncNativeSchema || ConnectionType == ConnectionType.DirSyncExtendedSchema)
            {
                return GetSearcherByCommand("Get-Recipient");
            }
            return new ActiveDirectorySearcher(UniqueIdFormat.DistinguishedName, "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group)(objectClass=contact))(proxyAddresses=*)(name={0}))", "", 1000);
        }

        public IObjectSearcher GetSearcherExchangeObjectType(RecipientType type)
        {
            // For DirSync types the command takes the form "Get-Recipient -RecipientType:<value>".
            // Otherwise the LDAP filter is picked by type, and several types share the same filter
            // text.
            if (ConnectionType == ConnectionType.DirSyncNativeSchema || ConnectionType == ConnectionType.DirSyncExtendedSchema)
            {
                return GetSearcherByCommand(string.Format("{0} -{1}:{2}", "Get-Recipient", "RecipientType", type.ToRecipientTypeString()));
            }
            string command;
            switch (type)
            {
                case RecipientType.NonExchangeUser:
                    command = "(&(&(objectCategory=person)(objectClass=user))(proxyAddresses=*)(homeMDB=*)(|(name={0})(sAMAccountName={0})(mailNickname={0})))";
                    break;
                case RecipientType.NonExchangeContact:
                    command = "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group)(objectClass=contact))(proxyAddresses=*)(name={0}))";
                    break;
                case RecipientType.NonExchangeGroup:
                    command = "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group)(objectClass=contact))(proxyAddresses=*)(name={0}))";
                    break;
                case RecipientType.DynamicDistributionGroup:
                    command = "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group))(proxyAddresses=*)(name={0}))";
                    break;
                // UserMailbox and MailUser fall through to one filter that leaves contacts out.
                case RecipientType.UserMailbox:
                case RecipientType.MailUser:
                    command = "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group))(proxyAddresses=*)(name={0}))";
                    break;
                default:
                    command = "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group)(objectClass=contact))(proxyAddresses=*)(name={0}))";
                    break;
            }
            return new ActiveDirectorySearcher(UniqueIdFormat.DistinguishedName, command, "", 1000);
        }

        public IObjectSearcher GetSearcherExchangeObjectTypes(IEnumerable<RecipientType> types)
        {
            if (ConnectionType == ConnectionType.DirSyncNativeSchema || ConnectionType == ConnectionType.DirSyncExtendedSchema)
            {
                // Builds a comma-separated parameter list. For example, types rendering as A and B
                // give "Get-Recipient -RecipientType:A,B". An empty sequence leaves only
                // "Get-Recipient " with no parameter. The sequence is enumerated twice, once by
                // Count and once by foreach.
                var commandParameters = string.Empty;
                if (types.Count() > 0)
                    commandParameters = "-RecipientType:";

                foreach (var t in types)
                {
                    commandParameters += t.ToRecipientTypeString() + ",";
                }
                commandParameters = commandParameters.TrimEnd(',');
                return GetSearcherByCommand(string.Format("{0} {1}", "Get-Recipient", commandParameters));
            }
            return new ActiveDirectorySearcher(UniqueIdFormat.DistinguishedName, types, "", 1000);
        }
        public IObjectSearchResult GetObjectByName(string searchName)
        {
            try
            {
                // Searches by the last path segment only, so "corp.local/Users/Sales" is looked up
                // as name=Sales. The full canonical path is then compared below to choose among
                // objects that share that name.
                string name = searchName.Substring(searchName.LastIndexOf('/') + 1);
                using (var searcher = new System.DirectoryServices.DirectorySearcher())
                {
                    searcher.Filter = string.Format("name={0}", EscapeLdapFilterValue(name));
                    searcher.PropertiesToLoad.Clear();
                    searcher.PropertiesToLoad.Add("canonicalName");
                    searcher.PropertiesToLoad.Add("objectClass");
                    searcher.PropertiesToLoad.Add("displayName");

                    // The search uses the default search root. The first result whose
                    // canonicalName equals searchName, ignoring case, wins. Its last objectClass
                    // value sets the returned object class.
                    foreach (System.DirectoryServices.SearchResult result in searcher.FindAll())
                    {
                        var canonicalName = result.Properties["canonicalName"][0].ToString().ToLower();
                        var objectClasses = result.Properties["objectClass"];
                        if (canonicalName == searchName.ToLower())
                        {
                            var searchResult = new ObjectSearchResult(objectClasses[objectClasses.Count - 1].ToString().ToObjectClass(), searchName, "", "");
                            searchResult.AdditionalDisplayInfo = searchName;
                            var displayName = result.Properties["displayName"];
                            if (displayName != null && displayName.Count > 0)
                                searchResult.DisplayName = displayName[0].ToString();

                            return searchResult;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            var cmd = new CmdletCommand(searchName, "Get-SingleRecipient", "Get-SingleRecipient", ExchangeTasks.Properties.Settings.Default.ExchangeVersion);
            var resultRecipients = RunCmdlet(cmd, true).ToList();
            // Zero or several matches both yield an Unknown result that carries only the searched
            // name.
            if (resultRecipients.Count != 1)
            {
                return new ObjectSearchResult(ObjectClasses.Unknown, searchName, "", "");
            }

            // The single returned PowerShell object fills a full AducObject, so this path returns
            // richer data than the LDAP path.
            var recipient = new AducObject();
            recipient.PopulateProperties(resultRecipients.First(), null);
            return recipient;
        }

        /// <summary>
        /// RunCommand, RunCmdlet, GetErrors, GetConnectedTenants and the three properties below are
        /// plain pass-throughs. Each property read is a separate remote call.
        /// </summary>
        public IEnumerable<PsObj> RunCommand(string command, string instanceId = null)
        {
            return _proxy.RunCommand(command, instanceId);
        }

        public IEnumerable<PsObj> RunCmdlet(CmdletCommand command, bool checkConnection = true, string instanceId = null)
        {
            return _proxy.RunCmdlet(command, checkConnection, instanceId);
        }

        public IEnumerable<string> GetErrors(string instanceId = null)
        {
            return _proxy.GetErrors(instanceId);
        }

        public string OriginatingServer
        {
            get { return _proxy.GetOriginatingServer(); }
        }

        public IEnumerable<string> DomainsList
        {
            get { return _proxy.GetDomainsList(); }
        }

        public int MailboxCount
        {
            get { return _proxy.GetMailboxCount(); }
        }
        /// <summary>
        /// The searcher is created and wired as the callback target before it is returned. Results
        /// the service pushes before this wiring are dropped by the null checks in the callback
        /// methods.
        /// </summary>
        public IObjectSearcher GetSearcherByCommand(string command)
        {
            var ps = new RemotePowerShellSearcher(command, _proxy, null, "", 1000, null);

            _onDataReadyCallback = ps.PowershellDataReady;
            _onDataEndCallback = ps.PowershellDataEnd;

            return ps;
        }

        public IObjectSearcher GetSearcherByCmdletCommand(CmdletCommand searchCmdlet)
        {
            var exShell = new RemotePowerShellSearcher(searchCmdlet, _proxy, null, "", 1000, null);

            _onDataReadyCallback = exShell.PowershellDataReady;
            _onDataEndCallback = exShell.PowershellDataEnd;

            return exShell;
        }
        public IObjectSearcher GetSearcherRetentionPolicies()
        {
            var ps = new RemotePowerShellSearcher("Get-RetentionPolicy", _proxy, null, "", 1000, _filterRetentionPolicy);

            _onDataReadyCallback = ps.PowershellDataReady;
            _onDataEndCallback = ps.PowershellDataEnd;

            return ps;
        }

        public IEnumerable<KeyValuePair<string, string>> GetConnectedTenants()
        {
            return _proxy.GetConnectedTenants();
        }

        public IEnumerable<PsObj> GetRecipientProperties(IExchangeObject exObject)
        {
            // Returns null for a null object, for any unhandled ConnectionType, and whenever a
            // DirSync identity cannot be resolved.
            if (exObject == null) return null;
            var identity = exObject.Id;
            if (ConnectionType == ConnectionType.Online || ConnectionType == ConnectionType.OnPremise)
            {
                var cmd = new CmdletCommand(identity, "Get-SingleRecipient", "Get-SingleRecipient", ExchangeTasks.Properties.Settings.Default.ExchangeVersion);
                return RunCmdlet(cmd, true);
            }
            else if (ConnectionType == ConnectionType.DirSyncNativeSchema || ConnectionType == ConnectionType.DirSyncExtendedSchema)
            {
                var guid = string.Empty;
                var id = exObject.Id;
                // Resolves the directory object's GUID both as bytes and as a string. The Base64
                // of the bytes is the ImmutableId used to match the synced cloud object.
                var objectGuid = AdFunctions.GetObjectGuid(id, out guid);

                if (objectGuid == null || string.IsNullOrEmpty(guid)) return null;
                var immutableId = Convert.ToBase64String(objectGuid);
                string getMsolRecipientCommand;
                var userName = guid;
                // For users, Get-MsolUser is searched by the GUID string. The first result whose
                // ImmutableId matches supplies the UserPrincipalName, and the object's Id is
                // replaced with the GUID string as a side effect. Without a match, the GUID string
                // itself is used as the identity.
                if (exObject.Type == ObjectClasses.User)
                {
                    getMsolRecipientCommand = "Get-MsolUser";
                    Logger.Instance.WriteToLogFile(string.Format("GetRecipientProperties 1: {0}", guid));
                    var ps = RunCommand(string.Format("{0} -{1} '{2}'", getMsolRecipientCommand, "SearchString", guid));
                    if (ps == null) return null;
                    foreach (var msolUser in ps)
                    {
                        if (msolUser["ImmutableId"] == immutableId)
                        {
                            userName = msolUser["UserPrincipalName"];
                            exObject.Id = guid;
                            break;
                        }
                    }
                    Logger.Instance.WriteToLogFile(string.Format("GetRecipientProperties 2: {0}", userName));
                }
                else if (exObject.Type == ObjectClasses.Contact)
                {
                    getMsolRecipientCommand = "Get-MsolContact";
                }
                else if (exObject.Type == ObjectClasses.Group)
                {
                    getMsolRecipientCommand = "Get-MsolGroup";
                }
                else
                {
                    return null;
                }
                // A matched user whose UserPrincipalName came back null ends here with null.
                if (userName == null) return null;
                var cmd = new CmdletCommand(userName, "Get-SingleRecipient", "Get-SingleRecipient", ExchangeTasks.Properties.Settings.Default.ExchangeVersion);
                return RunCmdlet(cmd, true);
            }
            return null;
        }

        /// <summary>
        /// Registers the id with the service first, then stores the handler that OnDisconnected
        /// will invoke.
        /// </summary>
        public void SubscribeConnectionFailure(Guid id, EventHandler eventHandler)
        {
            _proxy.SubscribeConnectionFailure(id);
            _onDisconnected = eventHandler;
        }

        #endregion

        #region IRemotePowerShellCallback members

        /// <summary>
        /// Invoked by the service over the duplex channel when a batch of results arrives. It is
        /// forwarded to the searcher most recently wired by a GetSearcher* call.
        /// </summary>
        public void OnDataReady(IEnumerable<PsObj> result)
        {
            if (_onDataReadyCallback != null)
                _onDataReadyCallback(result);
        }

        public void OnDataEnd()
        {
            if (_onDataEndCallback != null)
                _onDataEndCallback();
        }

        /// <summary>
        /// Raises the stored handler with this connection as sender and null event args. It does
        /// nothing if no handler was subscribed.
        /// </summary>
        public void OnDisconnected()
        {
            if (_onDisconnected != null)
                _onDisconnected(this, null);
        }

        #endregion
    }
}
