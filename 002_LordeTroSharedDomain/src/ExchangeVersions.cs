/*
 * Exchange server releases in ascending order from 0. ExchangeServerLatest is an alias with the
 * same value as ExchangeServer2016.
 */
namespace LordeTro.Shared.Domain
{
    public enum ExchangeVersions
    {
        ExchangeServer2003,
        ExchangeServer2007,
        ExchangeServer2007Sp1,
        ExchangeServer2007Sp2,
        ExchangeServer2007Sp3,
        ExchangeServer2010,
        ExchangeServer2010Sp1,
        ExchangeServer2013,
        ExchangeServer2013Sp1,
        ExchangeServer2016,

        ExchangeServerLatest = ExchangeServer2016
    }
}
