using System;
using System.Collections.Generic;
using System.Management.Automation;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.PowerShell;

namespace LordeTro.ExchangeTasks.Interfaces
{
    /// <summary>
    /// Exchange connection class
    /// </summary>
    public interface IExchangeConnection
    {
        /// <summary>
        /// Connection settings are mutable so one instance can be reconfigured before connecting.
        /// </summary>
        string Id { get; set; }
        bool IsExchangeOnline { get; set; }
        ConnectionType ConnectionType { get; set; }
        string UserName { get; set; }
        string Password { get; set; }

        /// <summary>
        /// Return PSCmdlet which will return Recipient type
        /// </summary>
        /// <returns></returns>
        IObjectSearcher GetSearcherExchangeObjects();

        /// <summary>
        /// Return PSCmdlet which will return Recipient type
        /// </summary>
        /// <param name="type">Recipient type</param>
        /// <returns></returns>
        IObjectSearcher GetSearcherExchangeObjectType(RecipientType type);

        /// <summary>
        /// Return PSCmdlet which will return Recipient type for specific types
        /// </summary>
        /// <param name="types">Recipient type</param>
        /// <returns></returns>
        IObjectSearcher GetSearcherExchangeObjectTypes(IEnumerable<RecipientType> types);

        /// <summary>
        /// Return PSCmdlet with specific command
        /// </summary>
        /// <param name="command">PSCmdlet command</param>
        /// <returns></returns>
        IObjectSearcher GetSearcherByCommand(string command);

        /// <summary>
        /// Return PSCmdlet with specific command
        /// </summary>
        /// <param name="searchCmdlet"></param>
        /// <returns></returns>
        IObjectSearcher GetSearcherByCmdletCommand(CmdletCommand searchCmdlet);

        /// <summary>
        /// Gets retention policy
        /// </summary>
        /// <returns></returns>
        IObjectSearcher GetSearcherRetentionPolicies();

        /// <summary>
        /// Returns search object by object name
        /// </summary>
        /// <param name="searchName">Object Name</param>
        /// <returns></returns>
        IObjectSearchResult GetObjectByName(string searchName);

        /// <summary>
        /// Run specific commands
        /// </summary>
        /// <param name="command">command as string</param>
        /// <returns></returns>
        IEnumerable<PsObj> RunCommand(string command, string instanceId = null);

        /// <summary>
        /// Run command as CmdletCommand instance
        /// </summary>
        /// <param name="command">command as CmdletCommand</param>
        /// <returns></returns>
        IEnumerable<PsObj> RunCmdlet(CmdletCommand command, bool checkConnection = true, string instanceId = null);

        /// <summary>
        /// Get powershell errors list from current connection
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> GetErrors(string instanceId = null);

        /// <summary>
        /// Connected OriginatingServer
        /// </summary>
        string OriginatingServer { get; }

        /// <summary>
        /// Organization accepted domains
        /// </summary>
        IEnumerable<string> DomainsList { get; }

        /// <summary>
        /// Get list of Tenant ids / names if any
        /// </summary>
        IEnumerable<KeyValuePair<string, string>> GetConnectedTenants();

        /// <summary>
        /// Returns raw property objects for one recipient. IExchangeObject.GetRecipientProperties
        /// fills an object from this connection.
        /// </summary>
        IEnumerable<PsObj> GetRecipientProperties(IExchangeObject exObject);

        /// <summary>
        /// The handler is registered per connectionId and is raised when that connection fails.
        /// </summary>
        void SubscribeConnectionFailure(Guid connectionId, EventHandler eventHandler);
    }
}
