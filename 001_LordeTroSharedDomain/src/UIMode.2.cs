using System;

namespace LordeTro.Shared.Domain
{
    /// <summary>
    /// Indicates the type of user interface that is running
    /// </summary>
    public enum UIMode
    {
        /// <summary>
        /// Console UI
        /// </summary>
        Console,

        /// <summary>
        /// Graphical user interface (GUI)
        /// </summary>
        GraphicalUI
    }
}
