namespace LordeTro.ExchangeTasks.Interfaces
{
    /// <summary>
    /// Defines functionality required by exchange property pages
    /// </summary>
    public interface IPropertyPage
    {
        /// <summary>
        /// Dirty marks unsaved changes on the page.
        /// </summary>
        bool Dirty { get; set; }
        IExchangeObject RefreshObjectProperties();
        void Close();
    }
}
