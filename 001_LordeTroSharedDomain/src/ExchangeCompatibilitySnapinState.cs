namespace LordeTro.Shared.Domain
{
    /// <summary>
    /// State of the Exchange compatibility snap-in
    /// </summary>
    public enum ExchangeCompatibilitySnapinState
    {
        /// <summary>
        /// The default value is Uninitialized, as it is the first member.
        /// </summary>
        Uninitialized,
        Initialized,
        Failed
    }
}
