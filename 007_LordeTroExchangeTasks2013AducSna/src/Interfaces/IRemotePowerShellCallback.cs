/*
 * A WCF callback contract through which a remote PowerShell session pushes batches of results and
 * then signals either the end of the data or a disconnection. Every call is one-way, so the sender
 * does not wait for a reply.
 */
using System.Collections.Generic;
using System.Management.Automation;
using System.ServiceModel;
using LordeTro.Shared.Domain.Models;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Interfaces
{
    [ServiceContract]
    public interface IRemotePowerShellCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnDataReady(IEnumerable<PsObj> psObj);

        [OperationContract(IsOneWay = true)]
        void OnDataEnd();

        [OperationContract(IsOneWay = true)]
        void OnDisconnected();
    }
}
