/*
 * View model for the plugin update window. It checks which plugins can be installed or updated,
 * lists them grouped in a grid, downloads a chosen one and reports the outcome in a dialog.
 * CheckUpdates drives the listing: it reads the platform from SettingsStorage, shows a small
 * progress window while PluginUpdates checks, then rebuilds the grouped Plugins view.
 * DownloadPlugin runs a Downloader with this object as its progress listener, installs and loads
 * the plugin when its status is Install, shows a result dialog, and refreshes through
 * UpdateActiveView, which calls CheckUpdates again. SettingsStorage is not set by the constructor
 * and must be assigned before either path runs.
 */
namespace BelviLix.PluginManager.PluginManagerWPF.ViewModels
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Microsoft.PluginUpdater;
    using Microsoft.Win32;
    using PluginManagerLib;
    using PluginManagerLib.Properties;
    using PluginManagerWPF.Models;
    using PluginManagerWPF.Utils;
    using PluginManagerWPF.Views;
    using static BelviLix.PluginManager.PluginManagerWPF.Models.SettingsStorage;

    public class UpdateItemsVM : VMBase, IDownloadProgressListener
    {
        /// <summary>
        /// Matches the shape of DependencyObject.SetValue(DependencyProperty, object), so a
        /// SetValue method group can be stored and handed to Dispatcher.Invoke.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, Object value);

        private delegate void UpdateWindowDelegate(DependencyProperty dp, Object value);

        /// <summary>
        /// The window this view model drives; its IsEnabled flag is switched off to block input
        /// while loading or downloading.
        /// </summary>
        private UpdateItemsWPF updateItemsWPF;
        private PluginLoader pluginLoader;
        /// <summary>
        /// Created once in the constructor and then shown and hidden for every check rather than
        /// recreated.
        /// </summary>
        private UpdateCheckInProgressWPF updateCheckInProgress;

        private UpdateProgressBarDelegate updatePbDelegate;

        /// <summary>
        /// Both fields hold the same SetValue method of the progress window; one is used for its
        /// Content and the other for its Visibility.
        /// </summary>
        private UpdateWindowDelegate updateWinDelegate, updateWinLabelDelegate;

        /// <summary>
        /// The progress bar of the window and the update-check window are set through the delegates
        /// (their Dispatcher.Invoke calls); the settings command opens ChangeSettingsWPF.
        /// </summary>
        public UpdateItemsVM(UpdateItemsWPF updateItemsWPF, PluginLoader pluginLoader)
        {
            this.updateItemsWPF = updateItemsWPF;
            this.pluginLoader = pluginLoader;
            this.updateCheckInProgress = new UpdateCheckInProgressWPF();
            // CurrentProgressStatus writes the bar's Value through this delegate, while
            // LProgressMin and LProgressMax are kept as view-model properties.
            this.updatePbDelegate = updateItemsWPF.LoadingProgressBar.SetValue;
            this.updateWinDelegate = this.updateCheckInProgress.SetValue;
            this.updateWinLabelDelegate = this.updateCheckInProgress.SetValue;
            this.PluginUpdates = new PluginUpdates();
            this.Settings = new CRelayCommand(this.ExecuteSettings);
            // The loading area starts hidden and the news area visible; DownloadPlugin swaps the
            // two while a download runs and swaps them back at the end.
            this.LoadingInProgress = Visibility.Hidden;
            this.NewsVisible = Visibility.Visible;
        }
        public CRelayCommand Settings { get; set; }
        /// <summary>
        /// Overwritten from SettingsStorage.PlatformType at every CheckUpdates and passed to
        /// PluginUpdates to pick the locations it reads.
        /// </summary>
        public string CurrentSolution { get; set; }
        public SettingsStorage SettingsStorage { get; set; }
        public bool DeleteOldVersions { get; set; }
        public PluginUpdates PluginUpdates { get; set; }
        /// <summary>
        /// These properties keep their values through the VMBase PropertyValue and SetPropertyValue
        /// helpers, unlike the plain auto-properties around them.
        /// </summary>
        public bool EnableLocationChange { get => PropertyValue(() => EnableLocationChange); set => SetPropertyValue(() => EnableLocationChange, value); }
        public System.ComponentModel.ICollectionView Plugins { get => PropertyValue(() => Plugins); set => SetPropertyValue(() => Plugins, value); }
        public double LProgressMin { get => PropertyValue(() => LProgressMin); set => SetPropertyValue(() => LProgressMin, value); }
        public double LProgressMax { get => PropertyValue(() => LProgressMax); set => SetPropertyValue(() => LProgressMax, value); }
        public string CurrentlyLoadingLabel { get => PropertyValue(() => CurrentlyLoadingLabel); set => SetPropertyValue(() => CurrentlyLoadingLabel, value); }
        public string RSS1 { get => PropertyValue(() => RSS1); set => SetPropertyValue(() => RSS1, value); }
        public string RSS2 { get => PropertyValue(() => RSS2); set => SetPropertyValue(() => RSS2, value); }
        public string RSS3 { get => PropertyValue(() => RSS3); set => SetPropertyValue(() => RSS3, value); }
        public string RSS4 { get => PropertyValue(() => RSS4); set => SetPropertyValue(() => RSS4, value); }
        public string RSSUri1 { get => PropertyValue(() => RSSUri1); set => SetPropertyValue(() => RSSUri1, value); }
        public string RSSUri2 { get => PropertyValue(() => RSSUri2); set => SetPropertyValue(() => RSSUri2, value); }
        public string RSSUri3 { get => PropertyValue(() => RSSUri3); set => SetPropertyValue(() => RSSUri3, value); }
        public string RSSUri4 { get => PropertyValue(() => RSSUri4); set => SetPropertyValue(() => RSSUri4, value); }
        public string News { get => PropertyValue(() => News); set => SetPropertyValue(() => News, value); }
        public Visibility NewsVisible { get => PropertyValue(() => NewsVisible); set => SetPropertyValue(() => NewsVisible, value); }
        public string BelvilixCom { get => PropertyValue(() => BelvilixCom); set => SetPropertyValue(() => BelvilixCom, value); }
        public Visibility LoadingInProgress { get => PropertyValue(() => LoadingInProgress); set => SetPropertyValue(() => LoadingInProgress, value); }
        public string UsedLanguage { get; set; }

        /// <summary>
        /// Returns 0 when the list loaded and -1 when an exception was caught and shown in the
        /// error dialog; the exception is not rethrown.
        /// </summary>
        public int CheckUpdates()
        {
            int errorCode = 0;
            try
            {
                EnableButtons(false);
                CurrentSolution = this.SettingsStorage.PlatformType;
                this.LoadAvailablePlugins();
                EnableButtons(true);
            }
            catch (Exception e)
            {
                // The trace flag comes from the "Trace" string value under the application's
                // current-user settings key. A missing key or value, or text that Boolean.Parse
                // rejects, leaves it false. For example "true" or "True" enable tracing, while "1"
                // throws inside the inner try, is swallowed, and keeps only the short message.
                bool traceLog = false;
                RegistryKey localKey = Registry.CurrentUser;
                // OpenSubKey without a writable flag opens the key read-only and returns null when
                // the key does not exist.
                RegistryKey settingsKey = localKey.OpenSubKey(@"Software\Welvidor Oy\Plugin Manager");

                if (settingsKey != null)
                {
                    try
                    {
                        string value = (string)settingsKey.GetValue("Trace");
                        traceLog = Boolean.Parse(value);
                    }
                    catch (Exception) { }
                }

                string message = e.Message;
                string stackTrace = e.StackTrace;
                string source = e.Source;
                Exception inner = e.InnerException;
                string innerMessage = string.Empty;
                if (inner != null)
                {
                    innerMessage = inner.Message;
                }

                ErrorDialogWPF errorDialog = new ErrorDialogWPF();
                errorDialog.Topmost = true;
                // Time of the error, formatted as day.month.year followed by a 24-hour clock time.
                errorDialog.AtTextBox.Text = DateTime.Now.ToString("dd.MM.yyyy  HH:mm:ss");

                if (traceLog)
                {
                    // With tracing on, the message, stack trace, source and inner message are
                    // shown, separated by blank lines.
                    errorDialog.MessagetextBlock.Text = message + "\r\n\n" + stackTrace + "\r\n\n" + source + "\r\n\n" + innerMessage;
                }
                else
                {
                    errorDialog.MessagetextBlock.Text = message;
                }

                // Modal, so CheckUpdates does not return until the user closes the dialog.
                errorDialog.ShowDialog();
                errorCode = -1;
            }
            finally
            {
                // Runs on both paths, so a failed load never leaves the window disabled.
                this.EnableButtons(true);
            }

            return errorCode;
        }

        /// <summary>
        /// Downloads the chosen plugin package and, for Install, runs its installer and loads it.
        /// For Update the user picks where the file is saved and Explorer then shows it.
        /// </summary>
        public void DownloadPlugin(PluginLocalizDisplayModel model)
        {
            this.EnableButtons(false);
            Downloader dl = new Downloader();
            // The downloader reports its progress back through this object's
            // IDownloadProgressListener implementation.
            dl.ProgressListener = this;
            CurrentlyLoadingLabel = Resources.DownloadingPlugin + model.Name;
            LProgressMin = 0.0;
            // The bar runs from 0 to the package's FileSize, and the same value is written at the
            // end to fill it.
            int fileSize = (int)model.PluginLocalizInstallPack.FileSize;
            LProgressMax = fileSize;
            LoadingInProgress = System.Windows.Visibility.Visible;
            NewsVisible = System.Windows.Visibility.Hidden;
            CurrentProgressStatus(0);                               // Start progress status

            bool result;

            // For an Update the user chooses where to save. The chosen folder replaces
            // PluginInstallPath in SettingsStorage and is used both for the download and for the
            // Explorer step below.
            if (model.PluginStatus == PluginStatus.Update)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                sfd.FileName = model.PluginLocalizInstallPack.FileName;
                sfd.Filter = "Setup (*.msi)|*.msi|Zip-file (*.zip)|*.zip|Setup (*.exe)|*.exe";


                if (sfd.ShowDialog() == true)
                {
                    this.SettingsStorage.PluginInstallPath = Path.GetDirectoryName(sfd.FileName);
                }
                else
                {
                    // A cancelled save dialog downloads nothing and only reloads the list with
                    // this plugin selected again.
                    this.UpdateActiveView(model.Name);
                    return;
                }
            }

            // Both statuses download. The returned flag, together with model.ErrorCode, decides
            // whether each later step runs and what the result dialog says.
            result = dl.Download(model.PluginLocalizInstallPack, this.SettingsStorage.PluginInstallPath, false);

            // Only Install runs the installer and loads the plugin; an Update just leaves the
            // saved package on disk.
            if (model.PluginStatus == PluginStatus.Install)
            {
                // Each step runs only if the previous one succeeded. An exception becomes
                // ERROR_FAULT, and its message goes into dl.LastError so the failure dialog can
                // show it.
                if (result && model.ErrorCode == ErrorCodes.ERROR_SUCCESS)
                {
                    try
                    {
                        CurrentlyLoadingLabel = Resources.Install + " " + model.Name;
                        CurrentProgressStatus(0);                               // Start progress status
                        // The install path is joined to the file name with Path.Combine, so it
                        // may end with a separator or not; the Update branch below adds a
                        // backslash itself.
                        string downloadedFile = Path.Combine(this.SettingsStorage.PluginInstallPath, model.PluginLocalizInstallPack.FileName);
                        model.ErrorCode = this.pluginLoader.InstallPlugin(downloadedFile);
                    }
                    catch (Exception ex)
                    {
                        dl.LastError = ex.Message;
                        model.ErrorCode = ErrorCodes.ERROR_FAULT;
                        result = false;
                    }
                }

                // Loading needs the installer to return exactly ERROR_SUCCESS. For example,
                // ERROR_SUCCESS_REBOOT_REQUIRED skips loading but leaves result true, so the
                // success branch of UpdateResultDialog shows the warning icon and the restart
                // message.
                if (result && model.ErrorCode == ErrorCodes.ERROR_SUCCESS)
                {
                    try
                    {
                        result = this.pluginLoader.LoadPlugin(model.Name, model.PluginStatus);
                    }
                    catch (Exception ex)
                    {
                        dl.LastError = ex.Message;
                        result = false;
                    }
                }
            }

            // The bar is filled before the dialog appears and reset to 0 after it closes, once the
            // loading area is hidden.
            CurrentProgressStatus(fileSize);         // End progress status
            this.UpdateResultDialog(result, model, dl.LastError);
            CurrentlyLoadingLabel = string.Empty;
            LoadingInProgress = System.Windows.Visibility.Hidden;
            NewsVisible = System.Windows.Visibility.Visible;
            CurrentProgressStatus(0);

            // If the saved package exists, Explorer opens on it and the window closes without a
            // refresh; otherwise the list is reloaded below.
            if (model.PluginStatus == PluginStatus.Update)
            {
                // showing the same directory where plugin installer was saved
                string path = string.Format("{0}\\{1}", this.SettingsStorage.PluginInstallPath, model.PluginLocalizInstallPack.FileName);

                if (File.Exists(path))
                {
                    // The "/select," argument makes Explorer open the folder with that file
                    // highlighted.
                    Process.Start("explorer.exe", "/select," + string.Format("{0}\\{1}", this.SettingsStorage.PluginInstallPath, model.PluginLocalizInstallPack.FileName));
                    this.updateItemsWPF.Close();
                    return;
                }
            }

            this.UpdateActiveView(model.Name);
        }

        /// <summary>
        /// Reloads the list and reselects the row whose Name matches. FindLastIndex returns -1 when
        /// no row matches, and a SelectedIndex of -1 clears the selection.
        /// </summary>
        public void UpdateActiveView(string modelName)
        {
            this.EnableButtons(true);
            this.CheckUpdates();
            int selectedIndex = this.PluginUpdates.AllPluginDisplayList.FindLastIndex(z => z.Name == modelName);
            this.updateItemsWPF.pluginGrid.SelectedIndex = selectedIndex;

            // The layout is updated first so the rows of the rebuilt view are generated before
            // scrolling the selected one into sight.
            this.updateItemsWPF.pluginGrid.UpdateLayout();
            this.updateItemsWPF.pluginGrid.ScrollIntoView(this.updateItemsWPF.pluginGrid.SelectedItem);
        }

        public void ActivateUpdateItems()
        {
            // Same load as CheckUpdates, but the returned error code is discarded.
            this.CheckUpdates();
        }

        private void ExecuteSettings(object param)
        {
            this.SettingsExecute();
        }

        public void CurrentProgressStatus(long progressBarValue)
        {
            // ProgressBar.ValueProperty is of type double, so the long is converted first, because
            // SetValue rejects a value of the wrong type. The Background priority queues the
            // update behind the dispatcher's higher-priority work, and Invoke waits until it has
            // run.
            this.updateItemsWPF.Dispatcher.Invoke(this.updatePbDelegate, System.Windows.Threading.DispatcherPriority.Background, ProgressBar.ValueProperty, (double)progressBarValue);
        }

        public void SetUrisForNews()
        {
            // The two-letter code of the UI culture chooses the links, for example "de" for both
            // de-DE and de-CH.
            CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
            this.UsedLanguage = ci.TwoLetterISOLanguageName;

            switch (this.UsedLanguage)
            {
                case "de":
                    this.News = "https://www.vendor.example/de/aktuell/";
                    this.BelvilixCom = "http://www.vendor.example/de";
                    break;

                case "fr":
                    this.News = "https://www.vendor.example/fr/nouveautes/";
                    this.BelvilixCom = "http://www.vendor.example/fr";
                    break;

                case "ru":
                    this.News = "https://www.vendor.example/ru/news/";
                    this.BelvilixCom = "http://www.vendor.example/ru";
                    break;
                case "zh":
                    this.News = "https://www.vendor.example/news/";
                    this.BelvilixCom = "http://www.vendor.example/cn";
                    break;
                // Spanish gets the same links as the default case.
                case "es":
                    this.News = "https://www.vendor.example/news/";
                    this.BelvilixCom = "https://www.vendor.example/";
                    break;

                default:
                    this.News = "https://www.vendor.example/news/";
                    this.BelvilixCom = "https://www.vendor.example/";
                    break;
            }

            // The RSS feed loads on its own thread so this method returns at once; the worker
            // receives this view model.
            RSSFeedWorker rssWorker = new RSSFeedWorker(this);
            Thread thread = new Thread(new ThreadStart(rssWorker.LoadRSSFeed));
            // The apartment state has to be set before Start, since it cannot be changed once the
            // thread runs.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        protected void LoadPluginUpdates()
        {
            // The progress window is hidden in finally even when the check throws. The list is
            // rebuilt only after a successful check, and any exception reaches the catch in
            // CheckUpdates.
            try
            {
                this.ShowProgressWindow(Resources.CheckingPlugins);
                // The program and read locations must be set before CheckPluginUpdates, which runs
                // right after.
                this.PluginUpdates.SetProgramAndReadLocations(this.CurrentSolution);
                this.PluginUpdates.CheckPluginUpdates();
            }
            finally
            {
                this.HideProgressWindow();
            }

            this.SetPluginsList();
        }

        protected void LoadAvailablePlugins()
        {
            // The plugin row is hidden while the check runs and shown again once it has finished.
            this.updateItemsWPF.PluginRow.Visible = false;
            LoadPluginUpdates();
            this.updateItemsWPF.PluginRow.Visible = true;
        }

        /// <summary>
        /// Builds the result dialog from the download flag and the model's error code. On success
        /// it is shown only when there is something to report; on failure it is always shown.
        /// </summary>
        private void UpdateResultDialog(bool success, PluginLocalizDisplayModel model, string lastError)
        {
            DownloadResultDialogWPF resultDialog = new DownloadResultDialogWPF();
            resultDialog.FromTextBox.Text = model.PluginLocalizInstallPack.URL;
            resultDialog.AtTextBox.Text = DateTime.Now.ToString("dd.MM.yyyy  HH:mm:ss");

            // When result is true, the icon and title depend on the code. A required reboot or a
            // user exit gets a warning icon, a fault gets a critical icon, and any other code
            // keeps the completion icon.
            if (success)
            {
                resultDialog.Title = Resources.InstallationComplete;
                resultDialog.Status.Source = EmbeddedImage.GetImageFromResource("StatusAnnotations_Complete_32.png");
                if (model.ErrorCode == ErrorCodes.ERROR_SUCCESS_REBOOT_REQUIRED || model.ErrorCode == ErrorCodes.ERROR_INSTALL_USEREXIT)
                {
                    resultDialog.Title = Resources.ApplicationName;
                    resultDialog.Status.Source = EmbeddedImage.GetImageFromResource("StatusAnnotations_Warning_32.png");
                }
                else if (model.ErrorCode == ErrorCodes.ERROR_FAULT)
                {
                    resultDialog.Status.Source = EmbeddedImage.GetImageFromResource("StatusAnnotations_Critical_32.png");
                    if (model.PluginStatus == PluginStatus.Install)
                    {
                        resultDialog.Title = Resources.InstallingCompleteWithErrors;
                    }
                    else
                    {
                        resultDialog.Title = Resources.UpdatingCompleteWithErrors;
                    }
                }
                else if (model.PluginStatus == PluginStatus.Update)
                {
                    resultDialog.Title = Resources.ApplicationName;
                }

                resultDialog.MessagetextBlock.Text = this.UpdateResultMessage(model);
                // A clean Install with ERROR_SUCCESS shows no dialog at all; every Update, and
                // every other code, shows it.
                if (model.ErrorCode != ErrorCodes.ERROR_SUCCESS || model.PluginStatus == PluginStatus.Update)
                {
                    resultDialog.ShowDialog();
                }
            }
            else
            {
                // On a failed download, install or load, the message ends with lastError, which
                // holds the downloader's last error or the caught exception's message.
                resultDialog.Status.Source = EmbeddedImage.GetImageFromResource("StatusAnnotations_Critical_32.png");
                if (model.PluginStatus == PluginStatus.Install)
                {
                    resultDialog.Title = Resources.InstallingCompleteWithErrors;
                    resultDialog.MessagetextBlock.Text = Resources.ErrorsWhenInstallingFile + model.PluginLocalizInstallPack.PluginName + ".\n" + lastError;
                }
                else
                {
                    resultDialog.Title = Resources.UpdatingCompleteWithErrors;
                    resultDialog.MessagetextBlock.Text = Resources.ErrorsWhenUpdatingFile + model.PluginLocalizInstallPack.PluginName + ".\n" + lastError;
                }

                resultDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Picks the success-dialog text from the error code first and the plugin status second. A
        /// fault returns at once; the other branches add a restart or ready note to the plugin
        /// name.
        /// </summary>
        private string UpdateResultMessage(PluginLocalizDisplayModel model)
        {
            string message = model.PluginLocalizInstallPack.PluginName + " " + Resources.SuccessfulInstalled;

            if (model.ErrorCode == ErrorCodes.ERROR_FAULT)
            {
                if (model.PluginStatus == PluginStatus.Install)
                {
                    message = Resources.ErrorsWhenInstallingFile + model.PluginLocalizInstallPack.PluginName;
                }
                else
                {
                    message = Resources.ErrorsWhenUpdatingFile + model.PluginLocalizInstallPack.PluginName;
                }

                return message;
            }

            // A user exit reports only the interruption, whatever the status.
            if (model.ErrorCode == ErrorCodes.ERROR_INSTALL_USEREXIT)
            {
                message = Resources.Plugin + " " + model.PluginLocalizInstallPack.PluginName;
                message = message + "\n" + Resources.InstallationProcessInterrupted;
            }
            else if (model.ErrorCode == ErrorCodes.ERROR_SUCCESS_REBOOT_REQUIRED)
            {
                message = Resources.Plugin + " " + model.PluginLocalizInstallPack.PluginName;
                if (model.PluginStatus == PluginStatus.Install)
                {
                    // Only the two listed platforms add a restart note; on any other platform the
                    // message is just the word for plugin and its name.
                    if (SettingsPluginMgr.Platform == Platform.MCACA)
                    {
                        message = message + "\n" + Resources.NotificationRestartMcAca;
                    }
                    else if (SettingsPluginMgr.Platform == Platform.MCREV)
                    {
                        message = message + "\n" + Resources.NotificationRestartMcRevit;
                    }
                }
                else
                {
                    if (SettingsPluginMgr.Platform == Platform.MCACA)
                    {
                        message = message + "\n" + Resources.RestartMcAcaBeforeUsingPlugin;
                    }
                    else if (SettingsPluginMgr.Platform == Platform.MCREV)
                    {
                        message = message + "\n" + Resources.RestartMcRevitBeforeUsingPlugin;
                    }
                }
            }
            else if (model.PluginStatus == PluginStatus.Update)
            {
                message = model.PluginLocalizInstallPack.PluginName + " " + Resources.DownloadReady;
                if (SettingsPluginMgr.Platform == Platform.MCACA)
                {
                    message = message + "\n\n" + Resources.RestartAcadBeforePluginUpdate;
                }
                else if (SettingsPluginMgr.Platform == Platform.MCREV)
                {
                    message = message + "\n\n" + Resources.RestartRevitBeforePluginUpdate;
                }
            }

            return message;
        }

        private void SettingsExecute()
        {
            // The settings window gets this view model and opens modal at a fixed screen position,
            // above other windows.
            ChangeSettingsWPF settings = new ChangeSettingsWPF(this);
            settings.Left = 350;
            settings.Top = 150;
            settings.Topmost = true;
            settings.ShowDialog();
        }

        private void EnableButtons(bool enableValue)
        {
            // The whole window is disabled rather than single buttons.
            this.updateItemsWPF.IsEnabled = enableValue;
        }

        private void SetPluginsList()
        {
            // A new view is built over AllPluginDisplayList on each load and grouped by each
            // entry's PluginType property, so the previous selection is dropped.
            this.Plugins = new ListCollectionView(this.PluginUpdates.AllPluginDisplayList);
            this.Plugins.GroupDescriptions.Add(new PropertyGroupDescription("PluginType"));
        }

        private void ShowProgressWindow(string message)
        {
            this.updateCheckInProgress.Left = 400;
            this.updateCheckInProgress.Top = 200;
            this.updateCheckInProgress.Topmost = true;
            this.updateCheckInProgress.Show();
            // After Show, the label and then the visibility are set through the progress window's
            // dispatcher at Loaded priority.
            this.updateCheckInProgress.Dispatcher.Invoke(this.updateWinLabelDelegate, System.Windows.Threading.DispatcherPriority.Loaded, ContentControl.ContentProperty, message);
            this.updateCheckInProgress.Dispatcher.Invoke(this.updateWinDelegate, System.Windows.Threading.DispatcherPriority.Loaded, UIElement.VisibilityProperty, System.Windows.Visibility.Visible);
        }

        private void HideProgressWindow()
        {
            this.updateItemsWPF.Dispatcher.Invoke(this.updateWinDelegate, System.Windows.Threading.DispatcherPriority.Loaded, UIElement.VisibilityProperty, System.Windows.Visibility.Hidden);
            // The label goes back to the CheckingUpdates text after the window is hidden.
            this.updateItemsWPF.Dispatcher.Invoke(this.updateWinLabelDelegate, System.Windows.Threading.DispatcherPriority.Loaded, ContentControl.ContentProperty, Resources.CheckingUpdates);
        }
    }
}
