/*
 * Declares a WCF callback contract through which update notifications reach connected clients.
 */
using System.ServiceModel;

namespace LordeTro.XtraBanner.Common.Interfaces
{
    [ServiceContract]
    public interface ITransportRulesCallback
    {
        /// <summary>
        /// One-way, so the sender does not wait for a reply.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyUpdate(NotificationType notificationType, string siteId);
    }
}
