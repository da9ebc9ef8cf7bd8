using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace LordeTro.Shared.Infrastructure
{
    /// <summary>
    /// The one log of a process: a text file per product under LogDir, one per day when
    /// UniqueLogFilePerDay is set. Messages below MinimumSeverity are dropped. There is no Windows
    /// event log on this machine, so what goes to the event viewer is written to the log file too,
    /// marked with the event log's name and the event id.
    /// </summary>
    public sealed class Logger
    {
        private static readonly Logger _instance = new Logger();
        private readonly object _sync = new object();

        private Logger()
        {
            ProductName = "LordeTro";
            LogFile = "LordeTro";
            LogDir = Path.Combine(Path.GetTempPath(), "LordeTro", "Logs");
            EventLogName = "Application";
            MinimumSeverity = EventSeverity.Information;
        }

        public static Logger Instance
        {
            get { return _instance; }
        }

        public string ProductName { get; set; }

        /// <summary>
        /// The file name without folder and extension.
        /// </summary>
        public string LogFile { get; set; }

        public string LogDir { get; set; }

        public bool UniqueLogFilePerDay { get; set; }

        public EventSeverity MinimumSeverity { get; set; }

        public string EventLogName { get; set; }

        /// <summary>
        /// The full path of the file the next line goes to.
        /// </summary>
        public string LogFilePath
        {
            get
            {
                var name = UniqueLogFilePerDay
                    ? string.Format("{0}_{1:yyyyMMdd}.log", LogFile, DateTime.Now)
                    : LogFile + ".log";
                return Path.Combine(LogDir, name);
            }
        }

        public void WriteToLogFile(string message, EventSeverity severity = EventSeverity.Information)
        {
            if (severity < MinimumSeverity)
                return;

            Write(string.Format("[{0}] {1}", severity, message));
        }

        public void WriteException(Exception exception, string callerText, EventSeverity severity = EventSeverity.Error,
            bool writeToEventViewer = false, bool includeStackTrace = true, int eventId = 0)
        {
            var text = new StringBuilder(callerText);
            for (var ex = exception; ex != null; ex = ex.InnerException)
                text.AppendFormat(" {0}: {1}", ex.GetType().FullName, ex.Message);
            if (includeStackTrace && exception != null && exception.StackTrace != null)
                text.AppendLine().Append(exception.StackTrace);

            WriteToLogFile(text.ToString(), severity);
            if (writeToEventViewer)
                WriteToEventViewer(text.ToString(), severity, eventId);
        }

        public void WriteToEventViewer(string message, EventSeverity severity = EventSeverity.Information, int eventId = 0)
        {
            Write(string.Format("[{0}] [EventLog {1}/{2}, {3}] {4}", severity, EventLogName, ProductName, eventId, message));
        }

        private void Write(string line)
        {
            try
            {
                lock (_sync)
                {
                    Directory.CreateDirectory(LogDir);
                    File.AppendAllText(LogFilePath,
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + line + Environment.NewLine);
                }
            }
            catch (IOException)
            {
                // A log that cannot be written must not stop the caller.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
