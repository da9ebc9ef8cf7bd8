// Stand-in for AsyncStatus and SyncStatus of the MMC 3.0 SDK (Microsoft.ManagementConsole.dll):
// what a handler is given to report its progress on the console's status bar.
namespace Microsoft.ManagementConsole
{
    /// <summary>Given to a handler the console would run in the background (expand, refresh, Action).</summary>
    public sealed class AsyncStatus
    {
        internal AsyncStatus()
        {
        }

        public string Title { get; set; }

        /// <summary>
        /// The handler will call Complete itself. The console here runs every handler to its end on
        /// its own thread, so there is nothing to wait for.
        /// </summary>
        public void EnableManualCompletion()
        {
        }

        public void ReportProgress(int workProcessed, int totalWork, string statusText)
        {
            Report(string.Format("{0} ({1}/{2})", statusText, workProcessed, totalWork));
        }

        public void Complete(string statusText, bool succeeded)
        {
            Report(succeeded ? statusText : statusText + " (failed)");
        }

        private void Report(string text)
        {
            var host = ConsoleHost.Current;
            if (host == null) return;
            host.ReportStatus(string.IsNullOrEmpty(Title) ? text : Title + ": " + text);
        }
    }

    /// <summary>Given to a handler the console runs on its own thread (SyncAction, delete).</summary>
    public sealed class SyncStatus
    {
        internal SyncStatus()
        {
        }
    }
}
