/*
 * A flags enum of connection kinds with distinct bits so values combine; ExchangeAny is 7,
 * covering the three Exchange bits but not MsOnline.
 */
using System;

namespace LordeTro.Shared.Domain
{
    /// <summary>
    /// Defines Connection format(s) type(s)
    /// </summary>
    [Flags]
    internal enum ConnectionTypes
    {
        None = 0,
        Exchange = 1,
        Exchange2007Snapin = 2,
        ExchangeOnline = 4,
        ExchangeAny = Exchange | Exchange2007Snapin | ExchangeOnline,
        MsOnline = 8
    }
}
