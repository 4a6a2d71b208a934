/*
 * Turns exceptions and plain messages into log entries. Each entry is added to one shared session
 * list and written to the trace. HandleError also shows a message box and records the entry as the
 * last shown error, while LogError only logs. The offline-mode method fills the last shown error
 * from the configuration loader's stored error, but only when nothing has been shown yet, so a
 * report can still name that error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using RenriRix.Data.Report;
using RenriRix.Enums;
using RenriRix.Exceptions;

namespace RenriRix
{
    /// <summary>
    /// The controller's log: every entry goes to the trace and to the session log that issue
    /// reports carry; handled errors are also shown to the user.
    /// </summary>
    public static class ErrorHandler
    {
        /// <summary>
        /// Log adds entries under a lock on this list itself; only that add is guarded here.
        /// </summary>
        public static List<ReportLogEntry> SessionLogs { get; } = new List<ReportLogEntry>();

        /// <summary>
        /// The last error shown to the user; reports name it.
        /// </summary>
        public static ReportLogEntry LastShownError { get; private set; }

        public static void LogError(string message, ErrorLevel level)
        {
            // The same text serves as both the user and the developer message, and there is no
            // error code, so the trace line shows only the level.
            Log(new ReportLogEntry { Timestamp = DateTime.Now, ErrorLevel = level, FriendlyMessage = message, DeveloperMessage = message });
        }

        public static void LogError(Exception exception)
        {
            Log(ToEntry(exception));
        }

        /// <summary>
        /// Logs the error and shows its user message.
        /// </summary>
        public static void HandleError(Exception exception)
        {
            ReportLogEntry entry = ToEntry(exception);
            Log(entry);
            Show(entry, MessageViewMethod.Default);
        }

        /// <summary>
        /// The resourceCode string becomes the entry's ErrorCode and is shown before the message as
        /// "code: message".
        /// </summary>
        public static void HandleError(string resourceCode, string message, string debugMessage, ErrorLevel errorLevel, bool logError = true, MessageViewMethod forceModalDialog = MessageViewMethod.Default)
        {
            ReportLogEntry entry = new ReportLogEntry { Timestamp = DateTime.Now, ErrorLevel = errorLevel, ErrorCode = resourceCode, FriendlyMessage = message, DeveloperMessage = debugMessage };
            // With logError false, the entry is still shown and becomes LastShownError, but it
            // never reaches SessionLogs or the trace.
            if (logError)
            {
                Log(entry);
            }
            Show(entry, forceModalDialog);
        }

        /// <summary>
        /// A failed online configuration load is only logged; in offline mode a report still names
        /// it as the last error.
        /// </summary>
        public static void AssignLastErrorShownValueIfInOfflineModeAndHiddenConfigLoadErrorExists()
        {
            MCCException error = ConfigManager.Loader.LastConfigLoadMCCError;
            // Works only once: after any error has been shown, or after this method has run,
            // LastShownError is set and is not replaced.
            if (ConfigManager.ConfigLoadStatus == ConfigLoadStatus.Offline && error != null && LastShownError == null)
            {
                LastShownError = ToEntry(error);
                // Gives the entry a fresh tracking code, as Show does, so a report can name this
                // error.
                LastShownError.TrackingCode = Guid.NewGuid();
            }
        }

        private static ReportLogEntry ToEntry(Exception exception)
        {
            // A plain exception gets level ERROR, no code and its Message as the friendly text;
            // DeveloperMessage is the full ToString, including the stack trace.
            MCCException mccException = exception as MCCException;
            return new ReportLogEntry
            {
                Timestamp = DateTime.Now,
                ErrorLevel = mccException?.Level ?? ErrorLevel.ERROR,
                ErrorCode = mccException?.ErrorCode,
                FriendlyMessage = mccException?.FriendlyMessage ?? exception.Message,
                DeveloperMessage = exception.ToString()
            };
        }

        private static void Log(ReportLogEntry entry)
        {
            lock (SessionLogs)
            {
                SessionLogs.Add(entry);
            }
            // The trace line holds the timestamp to milliseconds, the level, the code when there
            // is one, and then the developer message, under the RenriRix category.
            Trace.WriteLine($"{entry.Timestamp:yyyy-MM-dd HH:mm:ss.fff} {entry.ErrorLevel}{(entry.ErrorCode == null ? string.Empty : " " + entry.ErrorCode)}: {entry.DeveloperMessage}", "RenriRix");
        }

        private static void Show(ReportLogEntry entry, MessageViewMethod method)
        {
            // Every shown entry gets a new tracking code and becomes LastShownError before the box
            // opens.
            entry.TrackingCode = Guid.NewGuid();
            LastShownError = entry;
            string text = entry.ErrorCode == null ? entry.FriendlyMessage : $"{entry.ErrorCode}: {entry.FriendlyMessage}";
            // ERROR and FATAL show the error icon, WARNING the warning icon and INFO the
            // information icon; the call blocks until the user closes the box.
            MessageBox.Show(text, ConfigManager.DialogTitle, MessageBoxButton.OK, entry.ErrorLevel >= ErrorLevel.ERROR ? MessageBoxImage.Error : entry.ErrorLevel == ErrorLevel.WARNING ? MessageBoxImage.Warning : MessageBoxImage.Information);
        }
    }
}
