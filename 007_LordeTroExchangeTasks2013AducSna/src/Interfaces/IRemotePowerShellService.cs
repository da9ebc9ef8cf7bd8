/*
 * Declares a WCF service contract for running PowerShell cmdlets or raw command text on a remote
 * host, both synchronously and without a return value, plus calls for connecting, disconnecting,
 * subscribing, and querying errors, domains, tenants, mailbox count and connection type.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.Models;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.PowerShell;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Interfaces
{
    /// <summary>
    /// WCF duplex contracts need a session-capable binding. SessionMode.Required makes the service
    /// refuse bindings that cannot keep a session, so that Connect, Subscribe and later calls from
    /// one client proxy share the same session.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IRemotePowerShellCallback), SessionMode = SessionMode.Required)]
    public interface IRemotePowerShellService
    {
        [OperationContract]
        IEnumerable<PsObj> RunCmdlet(CmdletCommand command, bool checkConnection,
            string instanceId = null);

        [OperationContract]
        IEnumerable<PsObj> RunCommand(string command, string instanceId = null);

        [OperationContract]
        void RunCmdletAsync(CmdletCommand command, bool checkConnection);

        [OperationContract]
        void RunCommandAsync(string command, bool checkConnection);

        [OperationContract]
        IEnumerable<string> GetErrors(string instanceId = null);

        [OperationContract]
        string GetOriginatingServer();

        [OperationContract]
        IEnumerable<string> GetDomainsList();

        [OperationContract]
        int GetMailboxCount();

        [OperationContract]
        bool Connect(ConnectionSettings connection);

        [OperationContract]
        void Disconnect(ConnectionSettings connection);

        [OperationContract]
        bool Subscribe();

        [OperationContract]
        bool Unsubscribe();

        [OperationContract]
        IEnumerable<KeyValuePair<string, string>> GetConnectedTenants();

        [OperationContract]
        ConnectionType GetConnectionType();

        [OperationContract]
        bool SubscribeConnectionFailure(Guid connectionId);
    }
}
