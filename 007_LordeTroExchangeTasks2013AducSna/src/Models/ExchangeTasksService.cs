/*
 * Runs Exchange PowerShell work behind a WCF duplex service. A client calls Connect to open an
 * Exchange session in a PowerShellExecutor instance keyed by the connection's Guid, then runs
 * cmdlets or scripts against it, either synchronously or asynchronously. Static state is shared by
 * every service object: the main connection, a ready flag that makes Init connect only once, the
 * Exchange Online connections and the data subscribers. Each run calls Init first, so a run made
 * while no main connection is set falls back to a default on-premise session. Synchronous runs
 * return PsObj lists and leave errors for a following GetErrors call, while asynchronous runs push
 * batches to subscribed callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.ServiceModel;
using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.Models;
using LordeTro.ExchangeTasks2013.AducSnapin.Interfaces;
using LordeTro.Shared.Domain.ActiveDirectory;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Models
{
    /// <summary>
    /// With InstanceContextMode.Single, WCF routes every client call to one service object, so
    /// instance fields such as _errors and _instanceId are also shared across clients.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ExchangeTasksService : IRemotePowerShellService
    {
        /// <summary>
        /// Guards the one-time connection in Init.
        /// </summary>
        readonly static object _syncRoot = new object();
        /// <summary>
        /// Static list of the callback channels that receive asynchronous data. Entries are matched
        /// by session id and are pruned when their channel is no longer open.
        /// </summary>
        static List<IRemotePowerShellCallback> _subscribers = new List<IRemotePowerShellCallback>();
        /// <summary>
        /// Exchange Online connections that connected successfully in ConnectOnline.
        /// GetConnectedTenants reads them, and Disconnect and Cleanup tear them down.
        /// </summary>
        static readonly List<ConnectionSettings> _onlineConnections = new List<ConnectionSettings>();
        const string DefaultInstanceId = "Default";
        /// <summary>
        /// Executor key used when a call passes no instanceId. ConnectOnpremise, ConnectDirSync and
        /// ConnectHybrid set it to the main connection's Guid string.
        /// </summary>
        string _instanceId = DefaultInstanceId;
        /// <summary>
        /// Callbacks that are sent OnDisconnected when CheckConnection finds the session down.
        /// </summary>
        readonly List<IRemotePowerShellCallback> _subsriberConnectionFailure = new List<IRemotePowerShellCallback>();
        /// <summary>
        /// Errors of the most recent run or connect, where null means none were recorded.
        /// Synchronous runs replace it, while failures to start an async run append to it.
        /// </summary>
        Collection<string> _errors;
        string _originatingServer = "";
        /// <summary>
        /// Static, so once any service object has run Init, later Init calls do nothing. Nothing in
        /// this class sets it back to false.
        /// </summary>
        static bool _isReady;
        IEnumerable<string> _domainsList;
        /// <summary>
        /// Connection used for on-premise, hybrid or DirSync work. ConnectOnline leaves it
        /// untouched.
        /// </summary>
        static ConnectionSettings _mainConnection;
        private int _mailboxCount;

        public ExchangeTasksService(int mailboxCount)
        {
            // Assigns a fresh static subscriber list, so constructing another service drops every
            // callback registered through an earlier one. The mailbox count is only stored and
            // returned by GetMailboxCount.
            _subscribers = new List<IRemotePowerShellCallback>();
            _mailboxCount = mailboxCount;
        }

        #region PowerShell interaction

        public string GetOriginatingServer()
        {
            // Filled by Init through RunGetOriginatingServer. It stays empty until then, or if
            // that lookup failed.
            return _originatingServer;
        }

        public IEnumerable<string> GetDomainsList()
        {
            // Null until Init has run RunGetDomainsList successfully.
            return _domainsList;
        }

        int IRemotePowerShellService.GetMailboxCount()
        {
            return _mailboxCount;
        }

        /// <summary>
        /// Use this method to subscribe for async calls
        /// </summary>
        public bool Subscribe()
        {
            try
            {
                // The callback channel belongs to the current WCF call. Outside a call,
                // OperationContext.Current is null, so the exception is logged and false is
                // returned.
                var callback = OperationContext.Current.GetCallbackChannel<IRemotePowerShellCallback>();
                // Repeated Subscribe calls from the same session add nothing.
                if (!_subscribers.Any(s => IsSameClient(s, callback)))
                {
                    _subscribers.Add(callback);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "Subscribe");
                return false;
            }
        }

        /// <summary>
        /// Use this method to unsubscribe from async calls
        /// </summary>
        public bool Unsubscribe()
        {
            try
            {
                var callback = OperationContext.Current.GetCallbackChannel<IRemotePowerShellCallback>();
                if (_subscribers.Any(s => IsSameClient(s, callback)))
                {
                    // Removes every entry for this session, not just the first one.
                    _subscribers.RemoveAll(s => IsSameClient(s, callback));
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Use this method to subscribe for disconnection notifications
        /// </summary>
        public bool SubscribeConnectionFailure(Guid connectionId)
        {
            try
            {
                // Only the current main connection accepts failure subscribers. If no main
                // connection has been set, reading _mainConnection.Id throws and the catch returns
                // false.
                if (connectionId != _mainConnection.Id)
                {
                    return false;
                }

                var callback = OperationContext.Current.GetCallbackChannel<IRemotePowerShellCallback>();
                if (!_subsriberConnectionFailure.Any(s => IsSameClient(s, callback)))
                {
                    _subsriberConnectionFailure.Add(callback);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "SubscribeConnectionFailure");
                return false;
            }
        }

        /// <summary>
        /// Mono's WCF hands out a new callback proxy on every call, so a client is known by its
        /// session rather than by the proxy object.
        /// </summary>
        static bool IsSameClient(IRemotePowerShellCallback subscriber, IRemotePowerShellCallback callback)
        {
            // Both proxies are cast to IContextChannel. A proxy that is not one throws
            // InvalidCastException, which each calling subscribe method catches and turns into
            // false.
            return ((IContextChannel)subscriber).SessionId == ((IContextChannel)callback).SessionId;
        }

        /// <summary>
        /// Runs the cmdlet on the executor named by instanceId, or on _instanceId when that is
        /// null, and returns the wrapped results. ProcessResult replaces _errors with whatever
        /// errors the executor reports.
        /// </summary>
        public IEnumerable<PsObj> RunCmdlet(CmdletCommand command, bool checkConnection, string instanceId = null)
        {
            Init();

            try
            {
                var result = PowerShellExecutor
                    .GetInstance(instanceId ?? _instanceId)
                    .RunCmdletCommand(command, checkConnection);
                return ProcessResult(result, instanceId);
            }
            catch (Exception ex)
            {
                // On failure, connection-failure subscribers are first notified if the session is
                // down. The message is then recorded and null is returned instead of throwing, so
                // callers must check for null and read GetErrors.
                CheckConnection();
                // Unlike RunCommand, this appends to any errors already kept.
                if (_errors == null) _errors = new Collection<string>();
                _errors.Add(string.Format("{0} execution error: {1}", command.CmdletName, ex.Message));
                return null;
            }
        }

        public IEnumerable<PsObj> RunCommand(string command, string instanceId = null)
        {
            Init();

            try
            {
                var result = PowerShellExecutor
                    .GetInstance(instanceId ?? _instanceId)
                    .RunCommand(command);
                return ProcessResult(result, instanceId);
            }
            catch (Exception ex)
            {
                CheckConnection();
                // Here _errors is replaced by a single entry, and the message has no command name
                // in front of "execution error".
                _errors = new Collection<string> { string.Format("{0} execution error: {1}", "", ex.Message) };
                return null;
            }
        }


        /// <summary>
        /// Passes PowershellDataReady and PowershellDataEnd to the executor as its batch and
        /// completion handlers, and both forward to subscribers. Only a failure to start is
        /// recorded in _errors, and no connection check is made.
        /// </summary>
        public void RunCmdletAsync(CmdletCommand command, bool checkConnection)
        {
            Init();

            try
            {
                PowerShellExecutor
                    .GetInstance(_instanceId)
                    .RunCmdletCommandAsync(
                        command,
                        PowershellDataReady,
                        PowershellDataEnd,
                        checkConnection
                    );
            }
            catch (Exception ex)
            {
                if (_errors == null) _errors = new Collection<string>();
                _errors.Add(string.Format("{0} execution error: {1}", command.CmdletName, ex.Message));
            }
        }

        /// <summary>
        /// Same as RunCmdletAsync but for a script string; the error text quotes the whole command.
        /// </summary>
        public void RunCommandAsync(string command, bool checkConnection)
        {
            Init();

            try
            {
                PowerShellExecutor
                    .GetInstance(_instanceId)
                    .RunCommandAsync(
                        command,
                        PowershellDataReady,
                        PowershellDataEnd,
                        checkConnection
                    );
            }
            catch (Exception ex)
            {
                if (_errors == null) _errors = new Collection<string>();
                _errors.Add(string.Format("{0} execution error: {1}", command, ex.Message));
            }
        }

        /// <summary>
        /// Wraps each non-null PSObject in a PsObj and drops nulls, so three results with one null
        /// give a two-item list. It then rebuilds _errors from the executor's Errors so that it
        /// reflects only this run, or sets it to null when there are none.
        /// </summary>
        IEnumerable<PsObj> ProcessResult(IEnumerable<PSObject> psResult, string instanceId)
        {
            var result = new List<PsObj>();
            foreach (var variable in psResult)
            {
                if (variable != null)
                {
                    var emsObj = new PsObj(variable);
                    result.Add(emsObj);
                }
            }

            var errors = PowerShellExecutor
                .GetInstance(instanceId ?? _instanceId).Errors;
            if (errors != null)
            {
                _errors = new Collection<string>();
                foreach (var error in errors)
                {
                    _errors.Add(error.ToString());
                }
            }
            else
            {
                _errors = null;
            }

            return result;
        }

        /// <summary>
        /// returns shell errors
        /// </summary>
        /// <returns>collection of errors</returns>
        public IEnumerable<string> GetErrors(string instanceId = null)
        {
            // The result does not depend on instanceId. It is whatever the last run, connect or
            // async start stored, shared by all callers of this service object.
            return _errors;
        }

        void RunGetOriginatingServer()
        {
            try
            {
                // RunCommand returns null when the command fails, and the foreach then throws; the
                // empty catch leaves _originatingServer unchanged. If several objects come back,
                // the last non-null one wins.
                foreach (var result in RunCommand("Get-OrganizationConfig"))
                {
                    if (result != null)
                    {
                        _originatingServer = result["OriginatingServer"];
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        void RunGetDomainsList()
        {
            try
            {
                // Any failure leaves _domainsList unchanged, which is null if it was never set.
                _domainsList = AdFunctions.GetDomainAndSubs();
            }
            catch (Exception)
            { }
        }
        #endregion

        #region Commands
        public bool Connect(ConnectionSettings connection)
        {
            // The execution policy is set on the executor for this connection before the type is
            // examined. A null connection throws here, outside any try.
            PowerShellExecutor.GetInstance(connection.Id.ToString()).SetExecutionPolicy();
            switch (connection.ConnectionType)
            {
                case ConnectionType.Online:
                    return ConnectOnline(connection);
                case ConnectionType.OnPremise:
                    return ConnectOnpremise(connection);
                case ConnectionType.Hybrid:
                    return ConnectHybrid(connection);
                case ConnectionType.DirSyncNativeSchema:
                case ConnectionType.DirSyncExtendedSchema:
                    return ConnectDirSync(connection);
            }

            // Types with no case, such as ConnectionType.None, connect nothing.
            return false;
        }

        bool ConnectOnpremise(ConnectionSettings connection)
        {
            try
            {
                // Clearing first means that a successful connect leaves GetErrors returning null.
                _errors = null;
                if (connection == null || (
                    connection.ConnectionType != ConnectionType.OnPremise &&
                    connection.ConnectionType != ConnectionType.Hybrid)) return false;

                // The connection becomes the shared main connection and the default executor key
                // even if the connect below fails.
                _mainConnection = connection;
                _instanceId = connection.Id.ToString();
                // Once Init has run it will not connect again, so the connection is made here.
                // Otherwise, Init connects from the _mainConnection just set and also loads the
                // originating server and domains.
                if (_isReady)
                {
                    var psExecutor = PowerShellExecutor.GetInstance(_instanceId);
                    // An empty server name uses the executor's default on-premise connection.
                    // OnPremise signs in with the primary credentials and Hybrid with the
                    // secondary ones, because ConnectHybrid uses the primary credentials for
                    // MSOnline.
                    if (string.IsNullOrEmpty(_mainConnection.ServerName))
                    {
                        psExecutor.ConnectExchangeOnPremise();
                    }
                    else if (connection.ConnectionType == ConnectionType.OnPremise)
                    {
                        psExecutor.ConnectExchangeOnPremise(
                            _mainConnection.ServerName,
                            _mainConnection.UserName,
                            CredManUtils.DecryptBytes(_mainConnection.Password));
                    }
                    else
                    {
                        psExecutor.ConnectExchangeOnPremise(
                            _mainConnection.ServerName,
                            _mainConnection.SecondaryUserName,
                            CredManUtils.DecryptBytes(_mainConnection.SecondaryPassword));
                    }
                }
                else
                {
                    Init();
                }

                // Success is read from the executor rather than assumed from the absence of
                // exceptions.
                return PowerShellExecutor.GetInstance(_instanceId).IsExchangeConnected;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConnectOnpremise");
                _errors = new Collection<string>
                {
                    string.Format("Connection error: {0}", ex.Message)
                };
            }

            return false;
        }

        bool ConnectOnline(ConnectionSettings connection)
        {
            try
            {
                _errors = null;
                if (connection == null || (
                    connection.ConnectionType != ConnectionType.Online)) return false;

                // Each Online connection gets its own executor keyed by its Guid and does not
                // change _mainConnection or _instanceId, so several tenants can be connected
                // beside the main one.
                var psExecutor = PowerShellExecutor.GetInstance(connection.Id.ToString());

                psExecutor.ConnectExchangeOnline(
                    connection.UserName,
                    connection.Password == null ? "" : CredManUtils.DecryptBytes(connection.Password));

                if (psExecutor.IsExchangeConnected)
                {
                    // Only a confirmed connection is listed. Connecting the same settings twice
                    // adds two entries, and Disconnect's RemoveAll by Id removes both.
                    _onlineConnections.Add(connection);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConnectOnline");
                _errors = new Collection<string>
                {
                    string.Format("Connection error: {0}", ex.Message)
                };
            }

            return false;
        }

        bool ConnectDirSync(ConnectionSettings connection)
        {
            try
            {
                _errors = null;
                if (connection == null) return false;

                // Unlike an Online connection, a DirSync connection becomes the main connection
                // and is not listed in _onlineConnections.
                _mainConnection = connection;
                _instanceId = connection.Id.ToString();

                var psExecutor = PowerShellExecutor.GetInstance(connection.Id.ToString());

                psExecutor.ConnectExchangeOnline(
                    connection.UserName,
                    connection.Password == null ? "" : CredManUtils.DecryptBytes(connection.Password));

                if (psExecutor.IsExchangeConnected)
                {
                    // MSOnline is connected only after Exchange Online is up, using the same
                    // credentials, and true is returned without checking that connection.
                    psExecutor.ConnectMsolService(
                        connection.UserName,
                        connection.Password == null ? "" : CredManUtils.DecryptBytes(connection.Password));
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConnectOnline");
                _errors = new Collection<string>
                {
                    string.Format("Connection error: {0}", ex.Message)
                };
            }

            return false;
        }

        bool ConnectHybrid(ConnectionSettings connection)
        {
            // Reuses ConnectOnpremise, which for Hybrid signs in to the Exchange server with the
            // secondary credentials and makes this the main connection.
            if (!ConnectOnpremise(connection)) return false;
            _instanceId = connection.Id.ToString();
            var psExecutor = PowerShellExecutor.GetInstance(_instanceId);
            if (psExecutor.IsExchangeConnected)
            {
                // The primary credentials then open the MSOnline connection on the same executor.
                psExecutor.ConnectMsolService(
                    connection.UserName,
                    connection.Password == null ? "" : CredManUtils.DecryptBytes(connection.Password));
                return true;
            }
            return false;
        }

        public bool IsExchangeConnected(ConnectionSettings connection)
        {
            return PowerShellExecutor.GetInstance(connection.Id.ToString()).IsExchangeConnected;
        }

        public void Disconnect(ConnectionSettings connection)
        {
            // Sessions are removed inside the executor before the executor instance itself is
            // discarded.
            PowerShellExecutor.GetInstance(connection.Id.ToString()).RunCommand("Remove-PSSession *");
            PowerShellExecutor.RemoveInstance(connection.Id.ToString());

            _onlineConnections.RemoveAll(x => x.Id == connection.Id);
        }

        public void Init()
        {
            // Double-checked locking: the unlocked test skips the lock once ready, and the second
            // test inside the lock stops a thread that waited on the lock from connecting again.
            if (!_isReady)
            {
                lock (_syncRoot)
                {
                    if (!_isReady)
                    {
                        // With no main connection, the executor under _instanceId ("Default"
                        // unless a connect changed it) gets the default on-premise connection.
                        if (_mainConnection == null)
                        {
                            PowerShellExecutor.GetInstance(_instanceId).ConnectExchangeOnPremise();    
                        }
                        else
                        {
                            var psExecutor = PowerShellExecutor.GetInstance(_mainConnection.Id.ToString());
                            // Uses the same choice of credentials as ConnectOnpremise, except that
                            // a null stored password becomes an empty string.
                            if (string.IsNullOrEmpty(_mainConnection.ServerName))
                            {
                                psExecutor.ConnectExchangeOnPremise();
                            }
                            else if (_mainConnection.ConnectionType == ConnectionType.OnPremise)
                            {
                                psExecutor.ConnectExchangeOnPremise(
                                        _mainConnection.ServerName,
                                        _mainConnection.UserName,
                                        _mainConnection.Password == null ? "" : CredManUtils.DecryptBytes(_mainConnection.Password));
                            }
                            else
                            {
                                psExecutor.ConnectExchangeOnPremise(
                                        _mainConnection.ServerName,
                                        _mainConnection.SecondaryUserName,
                                        _mainConnection.SecondaryPassword == null ? "" : CredManUtils.DecryptBytes(_mainConnection.SecondaryPassword));
                            }
                        }

                        // The flag is set before the two lookups because RunCommand calls Init
                        // again. With the flag already true, that inner call returns at once
                        // instead of recursing, and the lock allows re-entry from the same thread.
                        _isReady = true;
                        RunGetOriginatingServer();
                        RunGetDomainsList();
                    }
                }
            }
        }

        public static void Cleanup()
        {
            // Falls back to the "Default" executor when no main connection was set, which is the
            // key an instance starts with.
            var instanceId = _mainConnection == null ? DefaultInstanceId : _mainConnection.Id.ToString();
            PowerShellExecutor.GetInstance(instanceId).RunCommand("Remove-PSSession *");
            // Online executors are removed without running Remove-PSSession in them. The main
            // executor is removed last, after its sessions.
            foreach (var connection in _onlineConnections)
            {
                PowerShellExecutor.RemoveInstance(connection.Id.ToString());
            }

            PowerShellExecutor.RemoveInstance(instanceId);
        }

        public IEnumerable<KeyValuePair<string, string>> GetConnectedTenants()
        {
            // Each pair holds the connection Guid as a string and its display name, in connection
            // order.
            var onlineTenants = new List<KeyValuePair<string, string>>();
            foreach (var connection in _onlineConnections)
            {
                onlineTenants.Add(new KeyValuePair<string, string>(
                    connection.Id.ToString(), connection.Name));
            }

            return onlineTenants;
        }

        public ConnectionType GetConnectionType()
        {
            // None means no on-premise, hybrid or DirSync connect has set a main connection yet.
            if (_mainConnection == null)
                return ConnectionType.None;
            return _mainConnection.ConnectionType;
        }
        #endregion

        #region Callbacks for Asynchronous calls
        void PowershellDataReady(IEnumerable<PSObject> psResult)
        {
            // Null batches are ignored; otherwise the non-null items are wrapped and sent as one
            // list to every subscriber.
            if (psResult == null) return;
            var result = new List<PsObj>();
            foreach (var item in psResult)
            {
                if (item != null)
                {
                    var emsObj = new PsObj(item);
                    result.Add(emsObj);
                }
            }

            // Iterates over a copy so that closed channels can be removed from _subscribers inside
            // the loop. A subscriber whose channel is not Opened is dropped and receives no data.
            _subscribers.ToList().ForEach(callback =>
            {
                if (((ICommunicationObject)callback).State == CommunicationState.Opened)
                {
                    callback.OnDataReady(result);
                }
                else
                {
                    _subscribers.Remove(callback);
                }
            });
        }

        void PowershellDataEnd(IEnumerable<PSObject> psResult)
        {
            // Tells each open subscriber that the run has finished; the final psResult is not
            // forwarded.
            _subscribers.ToList().ForEach(callback =>
            {
                if (((ICommunicationObject)callback).State == CommunicationState.Opened)
                {
                    callback.OnDataEnd();
                }
                else
                {
                    _subscribers.Remove(callback);
                }
            });
        }
        #endregion

        void CheckConnection(string instanceId = null)
        {
            // Does nothing while the executor reports a live session. Otherwise each open failure
            // subscriber gets OnDisconnected and closed ones are removed, again iterating over a
            // copy.
            if (PowerShellExecutor.GetInstance(instanceId ?? _instanceId).IsExchangeConnected)
            {
                return;
            }

            _subsriberConnectionFailure.ToList().ForEach(callback =>
            {
                if (((ICommunicationObject)callback).State == CommunicationState.Opened)
                {
                    callback.OnDisconnected();
                }
                else
                {
                    _subsriberConnectionFailure.Remove(callback);
                }
            });
        }
    }
}
