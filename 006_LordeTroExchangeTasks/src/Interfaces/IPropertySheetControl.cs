/*
 * Contract for a property sheet tab: Initialize receives the selected objects, parent page, host
 * and connection and reports success, and ApplyChanges returns a NotifyResult.
 */
using System.Collections.Generic;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.Interfaces
{
    /// <summary>
    /// Defines functionality required by exchange property pages
    /// </summary>
    public interface IPropertySheetControl
    {
        string DisplayName { get; }
        bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection);
        void RefreshData();
        NotifyResult ApplyChanges();
        void SetUi(IUserInteraction userInteraction);
    }
}
