/*
 * Numeric identifiers for the snap-in's context menu command groups.
 */
namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
    internal enum ContextMenuCommands
    {
        ExchangeTasks = 1,
        NewObjects = 2,
        Reports = 3,
        ChildObjects = 4
    }
}
