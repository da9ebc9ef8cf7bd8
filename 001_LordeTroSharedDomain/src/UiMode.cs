namespace LordeTro.Shared.Domain
{
    /// <summary>
    /// Defines how UI should handle input
    /// </summary>
    public enum UiMode
    {
        /// <summary>
        /// The default value is Console, as it is the first member.
        /// </summary>
        Console,
        /// <summary>
        /// Suppresses output and responds with default (dialog) action when available
        /// </summary>
        GraphicalUi
    }
}
