/*
 * Kinds of Exchange connection, each with a fixed integer value.
 */
namespace LordeTro.ExchangeTasks
{
    public enum ConnectionType
    {
        None = 0,
        OnPremise = 1,
        Hybrid = 2,
        Online = 3,
        DirSyncNativeSchema = 4,
        DirSyncExtendedSchema = 5
    }
}
