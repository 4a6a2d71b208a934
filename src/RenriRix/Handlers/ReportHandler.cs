/*
 * Builds issue and suggestion reports and sends them to the configured support address.
 * CreateReport fills a Report from the cached user name, ConfigManager runtime data and
 * ErrorHandler's last shown error and session logs. SendReportViaEmail first writes a Base64 log
 * dump to the logs folder, then hands a mailto link with subject, body and attachment arguments to
 * the shell. If that throws, it can offer to copy the same text to the clipboard.
 * GetReportSerializedReport filters and trims Data.Logs for serialization and always restores the
 * caller's list afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using RenriRix.Data.Report;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Handlers.Cryptography;
using RenriRix.Utils;
using MessageBox = System.Windows.MessageBox;
using Clipboard = System.Windows.Clipboard;

namespace RenriRix.Handlers
{
    public static class ReportHandler
    {
        /// <summary>
        /// Cache for UserName; null means not computed yet, and once set it is never recomputed for
        /// the process.
        /// </summary>
        private static string _UserName = null;
        private static string UserName
        {
            get
            {
                // Computed on first read only. For example, "DOMAIN\first_last" becomes
                // "first_last", then "first last", then "First Last".
                if (_UserName == null)
                {
                    // User name
                    _UserName = WindowsIdentity.GetCurrent().Name;

                    try 
                    {
                        _UserName = WindowsIdentity.GetCurrent().Name;

                        // If code runs on domain, remove the domain part
                        _UserName = _UserName.TrimEnd('\\');
                        // Keeps only the text after the last backslash, so a domain-qualified
                        // account name keeps just the account part.
                        if (_UserName.Contains(@"\"))
                        {
                            _UserName = _UserName.Substring(_UserName.LastIndexOf('\\') + 1);
                        }

                        // If user name contains "_", split and create a nicer user name from name parts
                        _UserName = _UserName.Replace('_', ' ').Trim(' ');
                        // Collapses runs of spaces left by consecutive underscores, repeating
                        // until no double space remains.
                        while (_UserName.Contains("  "))
                        {
                            _UserName = _UserName.Replace("  ", " ");
                        }

                        // Convert user name to title case
                        TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                        // The en-US TextInfo capitalizes the first letter of each word; words
                        // already in all capitals are left as they are.
                        _UserName = textInfo.ToTitleCase(_UserName);
                    }
                    catch (Exception ex)
                    {
                        // On any failure the raw identity name, domain part included, is cached
                        // instead, so later reads do not retry.
                        ErrorHandler.LogError(ex);
                        
                        // As a fallback option, try store raw username
                        _UserName = WindowsIdentity.GetCurrent().Name;
                    }
                }

                return _UserName;
            }
        }


        /// <summary>
        /// Shows a warning dialog only when the config was loaded offline and a load error was
        /// recorded. It returns true exactly when the dialog was shown.
        /// </summary>
        public static bool IfUsingOfflineConfigInformUser()
        {
            if (ConfigManager.ConfigLoadStatus == ConfigLoadStatus.Offline
                && ConfigManager.Loader.LastConfigLoadMCCError != null)
            {
                // The dialog text joins the localized offline notice with the error's friendly
                // message. The debug text pairs the log resource with the developer message, and
                // logging is turned off for this call.
                ErrorHandler.HandleError(
                    resourceCode: ResourceCode.InfoAppInOfflineMode.GetErrorCode(),
                    message: ResourceHandler.GetTextResourceUI(ResourceCode.InfoAppInOfflineMode) + "\n\n" +
                             ConfigManager.Loader.LastConfigLoadMCCError.FriendlyMessage,
                    debugMessage: ResourceHandler.GetTextResourceLog(ResourceCode.InfoAppInOfflineMode) + " " +
                                  ConfigManager.Loader.LastConfigLoadMCCError.DeveloperMessage,
                    errorLevel: ErrorLevel.WARNING,
                    logError: false,
                    forceModalDialog: MessageViewMethod.ForceDialog);

                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Issue reports capture user, time, versions, runtime and platform data, the last shown
        /// error and the session logs. Suggestion reports carry only the user name and type. Any
        /// other type throws ArgumentOutOfRangeException.
        /// </summary>
        public static Report CreateReport(ReportType type = ReportType.Issue)
        {
            Report report;
            switch (type)
            {
                case ReportType.Issue:
                    // The Meta = { } and Data = { } forms set properties on objects the Report
                    // already holds, not on new ones. So Report must create Meta and Data itself,
                    // or these initializers throw.
                    report = new Report
                    {
                        UserName = UserName,
                        Meta =
                        {
                            Type = ReportType.Issue,
                            TimestampLocal = DateTime.Now,
                            TimestampUtc = DateTime.UtcNow,
                            TrackingCode = (ErrorHandler.LastShownError?.TrackingCode ?? Guid.NewGuid()).ToString("D").ToUpper(),
                            Message = null,
                            ControllerVersion = AssemblyInfoHandler.AssemblyVersion,
                            PublicKeyHash = ConfigManager.Cryptography.PublicEncryptionKeyHash
                        },
                        Data =
                        {
                            BelviLixUserIdHash = ConfigManager.UserIdHash,
                            Application = ConfigManager.Runtime.Application,
                            BelviLix = ConfigManager.Runtime.BelviLix,
                            Platform = ConfigManager.Runtime.Platform,
                            OperatingSystem = ConfigManager.Runtime.OperatingSystem,
                            Hardware = ConfigManager.Runtime.Hardware,
                            LastShownError = ErrorHandler.LastShownError
                        }
                    };

                    if (report.Data?.LastShownError != null)
                    {
                        ReportLogEntry lastShownError = report.Data.LastShownError;
                        // Prefers the stored error code and falls back to one extracted from the
                        // message text. The resource code is then parsed from whichever code was
                        // found, and stays null if none was.
                        report.Data.LastShownErrorCode = (lastShownError.ErrorCode
                                                          ?? lastShownError.TryExtractErrorCodeFromMessage());
                        report.Data.LastShownErrorResCode = report.Data.LastShownErrorCode?.TryParseErrorCodeToResourceCode();
                        // A default timestamp means none was recorded, so both time strings stay
                        // unset and the body omits the time.
                        if (lastShownError.Timestamp != default(DateTime))
                        {
                            // UTC uses the round-trip "O" format; the local time keeps only hours
                            // and minutes, for example "14:05".
                            report.Data.LastShownTimeUtc = lastShownError.Timestamp.ToUniversalTime().ToString("O");
                            report.Data.LastShownTimeLocal = lastShownError.Timestamp.ToLocalTime().ToString("HH:mm");
                        }
                    }

                    // Assigns the session log list itself. GetReportSerializedReport swaps
                    // Data.Logs temporarily and puts this same list back.
                    report.Data.Logs = ErrorHandler.SessionLogs;

                    break;
                case ReportType.Suggestion:
                    report = new Report
                    {
                        UserName = UserName,
                        Meta =
                        {
                            Type = ReportType.Suggestion
                        }
                    };
                    break;
                case ReportType.Unknown:
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            return report;
        }


        /// <summary>
        /// Returns true when the mail link was handed to the shell, or when the clipboard fallback
        /// ran without error; false otherwise.
        /// </summary>
        public static bool SendReportViaEmail(Report report, bool asFallbackCopyToClipboard = true)
        {
            // Runs before the dump and the body are built, so a hidden offline config error can
            // count as the last shown error.
            ErrorHandler.AssignLastErrorShownValueIfInOfflineModeAndHiddenConfigLoadErrorExists();
            
            bool emailOpened = false;
            try
            {
                // Output serialized report into file
                report.DataFilePath = SaveLogDump(report);

                // Prepare attachment url
                List<string> attachmentArgNames = new List<string>{"attach" , "attachment", "attachments"};
                // With a dump file, the same escaped, quoted path is added three times, as
                // attach=, attachment= and attachments=. Without one, nothing is added.
                string attachmentArgs = string.IsNullOrEmpty(report.DataFilePath)
                    ? string.Empty
                    : "&" + string.Format(string.Join("&",attachmentArgNames.ConvertAll(agn => agn += "={0}")), Uri.EscapeDataString($"\"{report.DataFilePath}\""));

                // Open email with all information filled in including LogData as attachment
                Process.Start(new ProcessStartInfo(
                    $"mailto:{ConfigManager.Report.SupportEmailAddress}?subject={GetSubject(report)}&body={Uri.EscapeUriString(GetBody(report))}{attachmentArgs}")
                {
                    UseShellExecute = true
                });
                // Only set when Process.Start returned without throwing; the clipboard fallback
                // depends on it.
                emailOpened = true;
            }
            catch(Exception ex)
            {
                ErrorHandler.LogError(ex);
            }

            // Handing the link to the shell without an exception sets emailOpened, even when an
            // already running mail client takes it and no process is returned; any exception
            // leaves it false and triggers the fallback.
            if (!emailOpened && asFallbackCopyToClipboard)
            {
                // Opening email app failed -> Fallback to copying message body into clipboard (include required info)
                return TryCopyReportMessageBodyToClipboard(report);
            }
            else
            {
                return emailOpened;
            }
        }

        /// <summary>
        /// Writes the serialized report to log_yyyyMMdd-HHmmss.txt in the logs folder and returns
        /// that path. It returns null when the folder cannot be ensured or when any step throws;
        /// the exception is logged.
        /// </summary>
        private static string SaveLogDump(Report report)
        {
            try
            {
                if (ConfigManager.Path.TryEnsureDirectoryPath(ConfigManager.Path.LogsPath))
                {
                    // Called with the default INFO level and no cap, so the file holds every log
                    // entry.
                    string reportData = GetReportSerializedReport(report);

                    // Save log data into version specific directory under %ProgramData%
                    string fileLocation = $"{ConfigManager.Path.LogsPath}\\log_{DateTime.Now.ToString("yyyyMMdd-HHmmss")}.txt";
                    File.WriteAllText(fileLocation, reportData, Encoding.UTF8);

                    // Add files to recently used docs
                    MostRecentlyUsedListUtils.AddToRecentlyUsedDocs(fileLocation);

                    // The file is also added to the recently used documents list before its path
                    // is returned.
                    return fileLocation;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
            }

            return null;
        }

        /// <summary>
        /// Encrypts the JSON of the report data with the public-key Crypter. If data is null, or
        /// encryption throws, readable placeholder text is returned instead, so the result is never
        /// null.
        /// </summary>
        private static string GetEncryptedDebugData(ReportData data)
        {
            string encryptedDebugData;
            if (data != null)
            {
                try
                {
                    encryptedDebugData = Crypter.Encrypt(Newtonsoft.Json.JsonConvert.SerializeObject(data));
                }
                catch (Exception ex)
                {
                    ErrorHandler.LogError(ex);
                    // The exception message is embedded so the recipient can see why the data was
                    // not encrypted.
                    encryptedDebugData = "Debug data could not be encrypted. (" + ex.Message + ")";
                }
            }
            else
            {
                return "Debug data is missing.";
            }

            return encryptedDebugData;
        }

        /// <summary>
        /// Asks the user before copying "To", "Subject", a 100-character underscore rule and the
        /// body to the clipboard. It returns true when the user declines, and also when notifyUser
        /// is false, where nothing is copied. It returns false only when an exception occurs.
        /// </summary>
        private static bool TryCopyReportMessageBodyToClipboard(Report report, bool notifyUser = true)
        {
            try
            {
                if (notifyUser)
                {
                    if (MessageBox.Show($"{ResourceHandler.GetTextResource(ResourceCode.ErrorDefaultEmailAppOpenFailed)}" + "\n\n" +
                                        $"{ResourceHandler.GetTextResource(ResourceCode.InfoAskCopyInfoToClipboard)}" + "\n\n" +
                                        $"{ResourceHandler.GetTextResource(ResourceCode.InfoSendReportManuallyTo).TrimEnd()} {ConfigManager.Report.SupportEmailAddress}",
                            ConfigManager.DialogTitle,
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        Clipboard.SetText($"To: {ConfigManager.Report.SupportEmailAddress}\n" +
                                          $"Subject: {GetSubject(report)}\n" +
                                          $"\n{new string('_', 100)}\n" +
                                          $"\n{GetBody(report)}");
                    }
                    else
                    {
                        // Declining is logged at INFO level and still counts as success.
                        ErrorHandler.LogError("Copy error report to clipboard was cancelled!", ErrorLevel.INFO);
                    }
                }
                
                return true;
            }
            catch(Exception ex)
            {
                ErrorHandler.LogError(ex);
            }

            return false;
        }

        /// <summary>
        /// Issue subjects read "&lt;code&gt;-Issue with &lt;title&gt;&lt;postfix&gt;", so code ABC
        /// with Revit gives "ABC-Issue with &lt;title&gt; for Revit". Suggestion subjects have no
        /// code or postfix, and any other or missing type throws.
        /// </summary>
        private static string GetSubject(Report report)
        {
            switch (report?.Meta?.Type)
            {
                case ReportType.Issue:

                    return $"{GetSubjectPrefix(report?.Data?.LastShownErrorCode)}"+ 
                           $"Issue with {ConfigManager.DialogTitle}{GetSubjectPostfix()}";
                case ReportType.Suggestion:
                    return $"Suggestion on {ConfigManager.DialogTitle}";
                case ReportType.Unknown:
                default:
                    throw new NullReferenceException($"Report type ('{report?.Meta?.Type}') is unknown.");
            }
        }

        /// <summary>
        /// Returns the code followed by a hyphen, or an empty string when there is no code, so the
        /// subject never starts with a bare hyphen.
        /// </summary>
        private static string GetSubjectPrefix(string errorCode)
        {
            if (!string.IsNullOrEmpty(errorCode))
            {
                return errorCode + "-";
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps the controller type to " for &lt;product&gt;" for Connect plugins and " in
        /// &lt;product&gt;" for standalone controllers. For example, ConnectForRevit gives " for
        /// Revit" and PureControllerMCACA gives " in MCACA". It returns an empty string for
        /// Unknown, the test app and unlisted types.
        /// </summary>
        private static string GetSubjectPostfix()
        {
            string preProductNamePrefix = "for";
            string productName = null;
            
            switch (ConfigManager.Runtime.ControllerType)
            {
                case MCCType.PureControllerMCACA:
                    preProductNamePrefix = "in";
                    productName = "MCACA";
                    break;
                case MCCType.PureControllerMCREV:
                    preProductNamePrefix = "in";
                    productName = "MCREV";
                    break;
                case MCCType.PureControllerMCBRX:
                    preProductNamePrefix = "in";
                    productName = "MCBRX";
                    break;
                case MCCType.ConnectForAutoCAD:
                    productName = "AutoCAD";
                    break;
                case MCCType.ConnectForRevit:
                    productName = "Revit";
                    break;
                case MCCType.ConnectForBricsCAD:
                    productName = "BricsCAD";
                    break;
                case MCCType.PureController:
                    preProductNamePrefix = "in";
                    productName = "BelviLix";
                    break;
                case MCCType.Unknown:
                case MCCType.PureControllerTestApp:
                    break;
                default:
                    break;
            }

            // Adds the leading space that separates the postfix from the dialog title.
            preProductNamePrefix = string.IsNullOrEmpty(preProductNamePrefix) ? string.Empty : $" {preProductNamePrefix}";
            if (!string.IsNullOrEmpty(productName))
            {
                return $"{preProductNamePrefix} {productName}";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Chooses the body template by report type, with the same type rules as GetSubject.
        /// </summary>
        private static string GetBody(Report report)
        {
            switch (report?.Meta?.Type)
            {
                case ReportType.Issue:
                    return GetIssueBody(report);
                case ReportType.Suggestion:
                    return GetSuggestionBody(report);
                case ReportType.Unknown:
                default:
                    throw new NullReferenceException($"Report type ('{report?.Meta?.Type}') is unknown.");
            }
        }

        private static string GetIssueBody(Report report, ResourceCode? lastShownErrorResCode = null)
        {
            // For the inline log, only WARNING-level entries and above are kept, with a cap of 10.
            string reportData = GetReportSerializedReport(report, ErrorLevel.WARNING, 10);

            string lastErrorMessage = null;
            // A parsed resource code gives the localized message for the error. Without one, the
            // stored friendly message is used instead.
            if (report?.Data?.LastShownErrorResCode != null)
            {
                lastErrorMessage = ResourceHandler.GetTextResourceUI(report.Data.LastShownErrorResCode.Value, false);
            }
            else if (!string.IsNullOrEmpty(report?.Data?.LastShownError?.FriendlyMessage))
            {
                lastErrorMessage = report.Data.LastShownError.FriendlyMessage;
            }

            string lastErrorTimestamp = null;
            if (!string.IsNullOrEmpty(lastErrorMessage))
            {
                string timestampUtc = report.Data.LastShownTimeUtc;
                string timestampLocal = report.Data.LastShownTimeLocal;
                if (!string.IsNullOrEmpty(timestampUtc))
                {
                    // Gives "HH:mm (<ISO UTC> (UTC))", or just the parenthesized UTC part when
                    // there is no local time. It is only built when there is a message to show.
                    lastErrorTimestamp = (string.IsNullOrEmpty(timestampLocal) ? string.Empty : timestampLocal + " ") +
                                         $"({timestampUtc} (UTC))";
                }
            }
            
            bool reportDataFileMissing = string.IsNullOrEmpty(report.DataFilePath);
            bool reportDataFilePresent = !string.IsNullOrEmpty(report.DataFilePath);

            // Shared notice placed both before the attachment instructions and before the inline
            // log.
            string logInformation = $"Notice: The log contains (only information that can be helpful for solving the issue):\n" +
                                    $"\t-  Basic hardware and operating system information\n" +
                                    $"\t-  Platform information (BelviLix, AutoCAD, Revit, BricsCAD)\n" +
                                    $"\t-  Connect-plugin information \n" +
                                    $"\t-  Connect event log data\n" +
                                    $"\t-  No personal information is included in the data!";

            // Only one of the two log sections appears in the body. The attachment instructions
            // appear when a dump file exists, and the inline encoded log appears when it does not.
            return $"Hello,\n" +
                   $"\n" +
                   $"PLEASE FOLLOW THE [INSTRUCTIONS] BELOW...\n" +
                   $"This is an automatically generated e-mail template for reporting an issue with BelviLix Connect. Please follow the instructions and fill in all the required data, so that we can address the issue you are experiencing and help you in the best possible manner.\n" +
                   $"\n" +
                   $"[DESCRIBE YOUR ACTIONS]\n" +
                   $"Please describe what actions you took before the issue occurred in BelviLix Connect, for example what functions you attempted to use and if this has been a reoccurring issue.\n" +
                   $"\n" +
                   $"[ADD SCREENSHOTS]\n" +
                   $"Please, add some screenshots regarding the issue. You can use e.g. the Windows' own Snipping Tool for this purpose.\n" +
                   $"\n" +
                   // Last error message
                   $"{(!string.IsNullOrEmpty(lastErrorMessage) 
                        ? $"The last error message shown{(string.IsNullOrEmpty(lastErrorTimestamp) ? string.Empty : " at " + lastErrorTimestamp)} was:\n{lastErrorMessage}\n" +
                          $"\n"
                        : string.Empty)}" +
                   // Attach log file
                   $"{(!reportDataFilePresent ? string.Empty : $"[ATTACH LOG FILE]\n" +
                                                               $"Please, attach the log file to this e-mail. The log file is located here:\n{report.DataFilePath}\n" +
                                                               $"\n{logInformation}\n" +
                                                               $"\n")}" +
                   // Just in case, include tracking code
                   $"\nTracking code for this issue is: " +   
                   $"{report.Meta.TrackingCode}"                                                                      +
                   // Sign
                   $"\n\n" +
                   $"\n" +
                   $"Best Regards,\n"+
                   $"{report.UserName}\n"                                            +
                   // Include log (in case issue log is too long to be encapsulated into inline message, 
                   // the log needs to be saved into a temp file instead of inline
                   $"{( !reportDataFileMissing ? string.Empty : $"\n" +
                                                               $"PS: A short log can be found below.\n" +
                                                               $"\n" +
                                                               $"\n" +
                                                               $"\n{logInformation}\n" +
                                                               $"\n" +
                                                               $"LOG DATA (STARTS HERE):\n" +
                                                               $"{new string('-', 100)}>\n" +
                                                               $"{reportData}\n" +
                                                               $"<{new string('-', 100)}\n" +
                                                               $"LOG DATA (ENDS HERE)\n" )}";
        }

        private static string GetSuggestionBody(Report report)
        {
            return $"Hello,\n" +
                   $"\n" +
                   $"I would like to make a suggestion...\n" +
                   $"\n" +
                   $"\n"                                            +
                   $"Best Regards,\n" +
                   $"{report.UserName}";
        }

        /// <summary>
        /// Keeps entries at or above level and, when logCap is given, caps the list. It serializes
        /// the report to JSON, Base64-encodes the UTF-8 bytes and splits the result into
        /// newline-separated chunks. The finally block restores the original Logs list, so the
        /// caller's report keeps its full list even if serialization throws.
        /// </summary>
        private static string GetReportSerializedReport(Report report, ErrorLevel level = ErrorLevel.INFO, int? logCap = null)
        {
            List<ReportLogEntry> previousLogEntries = report.Data.Logs;
            try
            {
                report.Data.Logs = report.Data.Logs.Where(entry => entry.ErrorLevel >= level).ToList();
                
                if (logCap != null)
                {
                    int logCapValue = logCap.Value;
                    // The cap is measured against the unfiltered list. With 25 entries and cap 10,
                    // GetRange(15, 10) takes the last ten of those 25.
                    if (previousLogEntries.Count > logCapValue)
                    {
                        report.Data.Logs = previousLogEntries.GetRange(previousLogEntries.Count - logCapValue, logCapValue);
                    }
                }

                // Encrypted data is added only when no dump file path is set, which is the case
                // where the body carries the log inline.
                if (string.IsNullOrEmpty(report.DataFilePath))
                {
                    report.EncryptedData = GetEncryptedDebugData(report.Data);
                }

                string serializedReport = Newtonsoft.Json.JsonConvert.SerializeObject(report);
                string serializedReportBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(serializedReport));
                // Split(100) breaks the Base64 text into pieces of up to 100 characters, so the
                // inline log forms short lines.
                string serializedReportBase64Chunked = string.Join("\n", serializedReportBase64.Split(100));

                return serializedReportBase64Chunked;
            }
            finally
            {
                report.Data.Logs = previousLogEntries;
            }
        }

        /// <summary>
        /// Created once, when the class is first initialized, from the public key configured at
        /// that time.
        /// </summary>
        private static AsymmetricCryptographyHandler Crypter { get; } =
            new AsymmetricCryptographyHandler(ConfigManager.Cryptography.PublicEncryptionKey);
    }
}
