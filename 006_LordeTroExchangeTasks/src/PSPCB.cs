/*
 * Page callback messages: add reference, release, and create.
 */
namespace LordeTro.ExchangeTasks
{
    public enum PSPCB : uint
    {
        ADDREF = 0,
        RELEASE = 1,
        CREATE = 2,
    }
}
