/*
 * An ordered list of Exchange releases with implicit values from 0 upward, so a later release
 * compares greater. ExchangeServerLatest is an alias that shares ExchangeServer2016's value.
 */
namespace LordeTro.Shared.Domain
{
    /// <summary>
    /// Family of versions of Exchange
    /// </summary>
    public enum ExchangeVersions
    {
        ExchangeServer2003,
        ExchangeServer2007,
        ExchangeServer2007Sp1,
        ExchangeServer2007Sp2,
        ExchangeServer2007Sp3,
        ExchangeServer2010,
        ExchangeServer2010Sp1,
        ExchangeServer2010Sp2,
        ExchangeServer2013,
        ExchangeServer2013Sp1,
        ExchangeServer2016,
        ExchangeServerLatest = ExchangeServer2016
    }
}
