using System.Drawing;
using System.Management.Automation;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.ExchangeTasks.Interfaces
{
    /// <summary>
    /// This interface contains a master object that have static properties used commonly by different modules
    /// </summary>
    public interface IExchangeTasksHost
    {
        /// <summary>
        /// Shared services that property pages and tasks read from one host object.
        /// </summary>
        IUserInteraction Ui { get; }
        ProductInfo ProductInfo { get; }
        Image SideBannerImage { get; }
        ILicenseManager LicenseManager { get; }
        int MailboxCount { get; }
    }
}
