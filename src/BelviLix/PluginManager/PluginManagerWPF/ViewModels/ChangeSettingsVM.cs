/*
 * Backs a settings dialog whose bound properties read and write straight through to the
 * SettingsStorage held by the UpdateItemsVM passed in. The constructor fills the location list
 * from a LocationReader pointed at that view model's current solution, then picks the stored
 * source server, or the first location when none is stored. Setting the source server also makes
 * the owner view model recompute its news URIs. Any exception during construction shows an error
 * dialog, with extra detail when a registry Trace value reads true, and then shuts the application
 * down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using BelviLix.PluginManager.PluginManagerLib;
using BelviLix.PluginManager.PluginManagerWPF.Utils;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using BelviLix.PluginManager.PluginManagerWPF.Views;

namespace BelviLix.PluginManager.PluginManagerWPF.ViewModels
{
    public class ChangeSettingsVM : VMBase
    {
        #region Private Members

        private SettingsStorage settingsStorage;
        private UpdateItemsVM updateItemsVM;
        private string solution;
        private string issue;

        #endregion Private Members

        #region Constructor

        public ChangeSettingsVM(UpdateItemsVM updateItemsVM)
        {
            try
            {
                this.updateItemsVM = updateItemsVM;
                ResetDontAsks = new CRelayCommand((param) =>
                {
                    ResetDontAsksExecute();
                });

                // Every property setter below writes through this storage reference, so it must
                // already be set on the owner view model before this constructor runs.
                settingsStorage = updateItemsVM.SettingsStorage;
                solution = settingsStorage.PlatformType;
                // Lower-casing lets DiciplineColumnSpan compare against "all_issues" whatever the
                // case of the enum member name.
                issue = SettingsPluginMgr.Issue.ToString().ToLower();

                LocationReader locationReader = new LocationReader();
                locationReader.Program = this.updateItemsVM.CurrentSolution;
                locationReader.ReadLocations();
                Locations = locationReader.GetLocations();
                string sourceServer = settingsStorage.SourceServer;
                // With no stored server the first location is chosen; ElementAt(0) throws on an
                // empty list, which lands in the catch below.
                if (sourceServer == null)
                {
                    // Going through the property setter also writes the choice back to storage and
                    // calls SetUrisForNews during construction.
                    SelectedSourceServer = Locations.ElementAt(0);
                }
                else
                {
                    SelectedSourceServer = sourceServer;
                }
            }
            catch (Exception ex)
            {
                // Trace stays false unless the key and its Trace value exist and parse as a
                // boolean; a missing value or unparsable text is swallowed and leaves it false.
                bool trace = false;
                RegistryKey hkcu = Registry.CurrentUser;
                RegistryKey tracelicKey = hkcu.OpenSubKey(@"Software\Welvidor Oy\Plugin Manager");
                if (tracelicKey != null)
                {
                    try
                    {
                        string keyValue = (string)tracelicKey.GetValue("Trace");
                        trace = Boolean.Parse(keyValue);
                    }
                    catch (Exception)
                    {

                    }
                }

                string message = ex.Message;
                string stackTrace = ex.StackTrace;
                string errorSrc = ex.Source;
                Exception inEx = ex.InnerException;
                string iEx = string.Empty;
                if (inEx != null)
                {
                    iEx = inEx.Message;
                }

                ErrorDialogWPF errorView = new ErrorDialogWPF();
                errorView.Topmost = true;
                errorView.AtTextBox.Text = DateTime.Now.ToString("dd.MM.yyyy  HH:mm:ss");

                // With tracing on, the dialog shows the message, stack trace, source and inner
                // exception message separated by blank lines; otherwise only the message.
                if (trace)
                {
                    errorView.MessagetextBlock.Text = message + "\r\n\n" + stackTrace + "\r\n\n" + errorSrc + "\r\n\n" + iEx;
                }
                else
                {
                    errorView.MessagetextBlock.Text = message;
                }
               
                // ShowDialog blocks until the user closes the dialog, so shutdown happens only
                // afterwards.
                errorView.ShowDialog();

                // Application.Current is null when no WPF Application object exists in the
                // process, so shutdown is skipped there.
                if (Application.Current != null)
                {
                    Application.Current.Shutdown();
                }
            }          
        }

        #endregion Constructor

        #region Public Properties

        public CRelayCommand ResetDontAsks { get; set; }


        public IList<string> Locations
        {
            get { return PropertyValue<IList<string>>(() => Locations); }
            set { SetPropertyValue<IList<string>>(() => Locations, value); }
        }

        public string SelectedSourceServer
        {
            get { return PropertyValue<string>(() => SelectedSourceServer); }
            set
            {
                SetPropertyValue<string>(() => SelectedSourceServer, value);

                // Storage is updated before SetUrisForNews runs, so that call sees the new server
                // if it reads it from storage.
                settingsStorage.SourceServer = value;
                updateItemsVM.SetUrisForNews();
            }
        }

        public bool Ventilation
        {
            get { return settingsStorage.Ventilation; }

            set
            {
                settingsStorage.Ventilation = value;
                NotifyPropertyChanged("Ventilation");
            }
        }

        public bool HeatingAndPiping
        {
            get { return settingsStorage.HeatingAndPiping; }

            // One checkbox drives two storage flags; the getter reports only HeatingAndPiping, so
            // Sewerage follows whatever was last set here.
            set
            {
                settingsStorage.HeatingAndPiping = value;
                settingsStorage.Sewerage = value;
                NotifyPropertyChanged("HeatingAndPiping");
            }
        }
        public bool Sprinklers
        {
            get { return settingsStorage.Sprinklers; }

            set
            {
                settingsStorage.Sprinklers = value;
                NotifyPropertyChanged("Sprinklers");
            }
        }

        public bool Electrical
        {
            get { return settingsStorage.Electrical; }

            // Electrical, TeleData and BuildingAutomation are set together from this single value,
            // while the getter reads Electrical alone.
            set
            {
                settingsStorage.Electrical = value;
                settingsStorage.TeleData = value;
                settingsStorage.BuildingAutomation = value;
                NotifyPropertyChanged("Electrical");
            }
        }
        public bool Room
        {
            get { return settingsStorage.Room; }

            set
            {
                settingsStorage.Room = value;
                NotifyPropertyChanged("Room");
            }
        }

        public bool SystemDesigner
        {
            get { return settingsStorage.SystemDesigner; }

            set
            {
                settingsStorage.SystemDesigner = value;
                NotifyPropertyChanged("SystemDesigner");
            }
        }

        public bool CircuitDesigner
        {
            get { return settingsStorage.CircuitDesigner; }

            set
            {
                settingsStorage.CircuitDesigner = value;
                NotifyPropertyChanged("CircuitDesigner");
            }
        }

        public string DiciplineColumnSpan
        {
            // Returned as a string for XAML binding: "1" when issue is "all_issues", "2" for any
            // other issue.
            get
            {
                if (issue == "all_issues")
                {
                    return "1";
                }
                else
                {
                    return "2";
                }
            }
        }
        #endregion Public Properties

        #region Private Methods

        private void ResetDontAsksExecute()
        {
          
        }

        #endregion Private Methods
    }
}
