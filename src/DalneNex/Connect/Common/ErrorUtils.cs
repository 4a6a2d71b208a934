using System;
using System.Diagnostics;
using System.Windows;
using DalneNex.Connect.Common.Enums;
using RenriRix;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Logging of the Connect modules, and the messages they show to the user.
    /// </summary>
    public static class ErrorUtils
    {
        public static void LogMessage(string message, ConnectErrorLevel level = ConnectErrorLevel.INFO, ConnectErrorCode? errorCode = null)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level}{(errorCode == null ? string.Empty : " " + errorCode)}: {message}", "Connect");
        }

        public static void LogError(string moduleKey, string message, Exception exception, ConnectErrorLevel level, ConnectErrorCode errorCode)
        {
            LogMessage($"[{moduleKey}] {message} {exception}", level, errorCode);
        }

        /// <summary>
        /// Logs the exception and, when asked, shows its message to the user.
        /// </summary>
        public static void HandleError(Exception exception, ConnectErrorCode errorCode = ConnectErrorCode.ErrorDefault, bool showToUser = false)
        {
            LogMessage(exception.ToString(), ConnectErrorLevel.ERROR, errorCode);
            if (showToUser)
            {
                ShowErrorMessage(exception.Message);
            }
        }

        public static void ShowInfoMessage(string message)
        {
            MessageBox.Show(message, ConfigManager.DialogTitle, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void ShowErrorMessage(string message)
        {
            LogMessage(message, ConnectErrorLevel.ERROR);
            MessageBox.Show(message, ConfigManager.DialogTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
