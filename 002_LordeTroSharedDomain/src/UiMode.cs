/*
 * Whether the program runs as a console or with a graphical interface.
 */
namespace LordeTro.Shared.Domain
{
    public enum UiMode
    {
        Console,
        GraphicalUi
    }
}
