/*
 * Three states of the Exchange compatibility snap-in, starting from Uninitialized.
 */
namespace LordeTro.Shared.Domain
{
    public enum ExchangeCompatibilitySnapinState
    {
        Uninitialized,
        Initialized,
        Failed
    }
}
