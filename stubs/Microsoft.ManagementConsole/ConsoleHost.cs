// Stand-in for the link between the MMC 3.0 SDK (Microsoft.ManagementConsole.dll) and mmc.exe.
// The SDK objects tell the console (stubs/mmc) through this interface what changed; without a
// console they keep their state and dialogs open without an owner.
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.ManagementConsole.Advanced;

[assembly: InternalsVisibleTo("mmc")]

namespace Microsoft.ManagementConsole
{
    internal interface IConsoleHost
    {
        /// <summary>The console window, which owns the snap-in thread.</summary>
        ISynchronizeInvoke Invoker { get; }
        IWin32Window Owner { get; }
        void NodeChanged(ScopeNode node);
        void ChildrenChanged(ScopeNode node);
        void ViewsChanged(ScopeNode node);
        void ActionsChanged();
        void ImagesChanged();
        void ShowContextMenu(View view, Point screenPoint, bool includeSelection);
        void ReportStatus(string text);
    }

    internal static class ConsoleHost
    {
        /// <summary>Set by mmc.exe before it creates a snap-in.</summary>
        internal static IConsoleHost Current;
    }
}
