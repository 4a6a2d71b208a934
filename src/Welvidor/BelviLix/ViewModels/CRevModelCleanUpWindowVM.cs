/*
 * View model for the model clean-up window, whose bound properties are stored and read by name
 * through PropertyValue and SetPropertyValue. Its option flags raise SelectionsChanged on every
 * assignment, and those marked RestorableProperty carry the attribute the base framework reads.
 * OnValidate checks the source, target and selection-file paths; the command and list code in the
 * partial class calls it. ConfirmOnOK gates the OK button: it requires at least one selected view
 * or sheet, saves or offers to save the selection, then checks the target file once per distinct
 * path. Message boxes are driven by pulsing boolean flags and reading warningResult back.
 */
using BelviLix.Plugins.Features1.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Autodesk.Revit.DB.Electrical;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Model clean-up window View Model.
    /// </summary>
    internal partial class CRevModelCleanUpWindowVM : WindowVM, IConfirmOnExitVM, IRevSelectionApplicableVM
    {
        #region -Public Attributes

        /// <summary>
        /// Gets the availbe link filter lists
        /// </summary>
        public virtual CRevFilterListVM linkFilterList
        {
            // The filter lists have no setter here; they are stored by name elsewhere before the
            // selection lists are built over them.
            get { return PropertyValue<CRevFilterListVM>("linkFilterList"); }
        }

        /// <summary>
        /// Gets the availbe viewSheets filter lists
        /// </summary>
        public virtual CRevFilterListVM viewSheetFilterList
        {
            get { return PropertyValue<CRevFilterListVM>("viewSheetFilterList"); }
        }

        /// <summary>
        /// Gets the availbe Solid/Legend filter lists
        /// </summary>
        public virtual CRevFilterListVM shuLegdFilterList
        {
            get { return PropertyValue<CRevFilterListVM>("shuLegdFilterList"); }
        }

        /// <summary>
        /// Gets the availbe link list
        /// </summary>
        public virtual CRevQuickSelectionListVM availbleLinkList
        {
            // The available and selected lists are read-only here and are replaced by name each
            // time the source model is reloaded, so they stay null until a valid source path has
            // been entered.
            get { return PropertyValue<CRevQuickSelectionListVM>("availbleLinkList"); }
        }

        /// <summary>
        /// Gets the availbe ViewSets list
        /// </summary>
        public virtual CRevQuickSelectionListVM availbleViewSheetList
        {
            get { return PropertyValue<CRevQuickSelectionListVM>("availbleViewSheetList"); }
        }

        /// <summary>
        /// Gets the availbe Solid/Legend list
        /// </summary>
        public virtual CRevQuickSelectionListVM availbleShuLegdList
        {
            get { return PropertyValue<CRevQuickSelectionListVM>("availbleShuLegdList"); }
        }

        /// <summary>
        /// Gets the selected link list
        /// </summary>
        public virtual CRevQuickSelectionListVM selectedLinkList
        {
            get { return PropertyValue<CRevQuickSelectionListVM>("selectedLinkList"); }
        }

        /// <summary>
        /// Gets the selected ViewSets list
        /// </summary>
        public virtual CRevQuickSelectionListVM selectedViewSheetList
        {
            get { return PropertyValue<CRevQuickSelectionListVM>("selectedViewSheetList"); }
        }

        /// <summary>
        /// Gets the selected Solid/Legend list
        /// </summary>
        public virtual CRevQuickSelectionListVM selectedShuLegdList
        {
            get { return PropertyValue<CRevQuickSelectionListVM>("selectedShuLegdList"); }
        }

        /// <summary>
        /// Gets the Revit file to use as basis for export.
        /// </summary>
        [RestorableProperty]
        public virtual CRevBrowseEditAndButtonVM exportFileOpen
        {
            // The file picker for the source model; its TextField is what
            // OnValidate("exportFileOpen") checks and what m_dataModel is initialised from.
            get { return PropertyValue<CRevBrowseEditAndButtonVM>("exportFileOpen"); }
            set { SetPropertyValue("exportFileOpen", value); }
        }

        /// <summary>
        /// Gets the Revit file to export to.
        /// </summary>
        [RestorableProperty]
        public virtual CRevBrowseEditAndButtonVM exportFileBrowse
        {
            get { return PropertyValue<CRevBrowseEditAndButtonVM>("exportFileBrowse"); }
            set { SetPropertyValue("exportFileBrowse", value); }
        }

        /// <summary>
        /// Gets the exportSelections Control.
        /// </summary>
        [RestorableProperty(IsNested = true)]
        public virtual CRevSelectionManagerVM exportFileSelection
        {
            get { return PropertyValue<CRevSelectionManagerVM>("exportFileSelection"); }
            set { SetPropertyValue("exportFileSelection", value); }
        }

        /// <summary>
        /// Set from LoadSelection and after a successful SaveSelection; for a save to the in-memory
        /// default it becomes the empty or null path.
        /// </summary>
        [RestorableProperty]
        public virtual string exportSelectionPath
        {
            get { return PropertyValue<string>("exportSelectionPath"); }
            set { SetPropertyValue("exportSelectionPath", value); }
        }

        [RestorableProperty]
        public int worksharingSettings
        {
            get { return PropertyValue<int>("worksharingSettings"); }
            set
            {
                // The value is stored before the event is raised, so handlers read the new value;
                // the event fires even when the same value is assigned again.
                SetPropertyValue("worksharingSettings", value);
                raise_SelectionsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same pattern as worksharingSettings: store the flag, then raise SelectionsChanged. Each
        /// of the option flags below works this way, and selections() copies all of them into the
        /// saved snapshot.
        /// </summary>
        [RestorableProperty]
        public bool isAudit
        {
            get { return PropertyValue<bool>("isAudit"); }
            set
            {
                SetPropertyValue("isAudit", value);
                raise_SelectionsChanged(this, EventArgs.Empty);
            }
        }

        [RestorableProperty]
        public bool isDelRevis
        {
            get { return PropertyValue<bool>("isDelRevis"); }
            set
            {
                SetPropertyValue("isDelRevis", value);
                raise_SelectionsChanged(this, EventArgs.Empty);
            }
        }

        [RestorableProperty]
        public bool isCompactFile
        {
            get { return PropertyValue<bool>("isCompactFile"); }
            set
            {
                SetPropertyValue("isCompactFile", value);
                raise_SelectionsChanged(this, EventArgs.Empty);
            }
        }

        [RestorableProperty]
        public bool isOpenForPurge
        {
            get { return PropertyValue<bool>("isOpenForPurge"); }
            set
            {
                SetPropertyValue("isOpenForPurge", value);
                raise_SelectionsChanged(this, EventArgs.Empty);
            }
        }

        [RestorableProperty]
        public bool removeManifData
        {
            get { return PropertyValue<bool>("removeManifData"); }
            set
            {
                SetPropertyValue("removeManifData", value);
                raise_SelectionsChanged(this, EventArgs.Empty);
            }
        }

        [RestorableProperty]
        public bool renameFamiNames
        {
            get { return PropertyValue<bool>("renameFamiNames"); }
            set
            {
                SetPropertyValue("renameFamiNames", value);
                raise_SelectionsChanged(this, EventArgs.Empty);
            }
        }

        [RestorableProperty]
        public bool renameTypeNames
        {
            get { return PropertyValue<bool>("renameTypeNames"); }
            set
            {
                SetPropertyValue("renameTypeNames", value);
                raise_SelectionsChanged(this, EventArgs.Empty);
            }
        }

        [RestorableProperty]
        public bool removeAllManifNames
        {
            get { return PropertyValue<bool>("removeAllManifNames"); }
            set
            {
                SetPropertyValue("removeAllManifNames", value);
                raise_SelectionsChanged(this, EventArgs.Empty);
            }
        }

        [RestorableProperty]
        public bool removeAllURLLinks
        {
            get { return PropertyValue<bool>("removeAllURLLinks"); }
            set
            {
                SetPropertyValue("removeAllURLLinks", value);
                raise_SelectionsChanged(this, EventArgs.Empty);
            }
        }

        [RestorableProperty]
        public bool removeAllSchneiderElectricData
        {
            get { return PropertyValue<bool>("removeAllSchneiderElectricData"); }
            set
            {
                SetPropertyValue("removeAllSchneiderElectricData", value);
                raise_SelectionsChanged(this, EventArgs.Empty);
            }
        }

        public virtual bool refreshTextFilter1
        {
            get { return PropertyValue<bool>("refreshTextFilter1"); }
            set { SetPropertyValue("refreshTextFilter1", value); }
        }

        public virtual bool refreshTextFilter2
        {
            get { return PropertyValue<bool>("refreshTextFilter2"); }
            set { SetPropertyValue("refreshTextFilter2", value); }
        }

        public virtual bool refreshTextFilter3
        {
            get { return PropertyValue<bool>("refreshTextFilter3"); }
            set { SetPropertyValue("refreshTextFilter3", value); }
        }

        /// <summary>
        /// Gets a message regarding file in use
        /// </summary>
        public virtual bool showFileUsedError
        {
            get { return PropertyValue<bool>("showFileUsedError"); }
            set { SetPropertyValue("showFileUsedError", value); }
        }

        /// <summary>
        /// Gets a message regarding selection save failure
        /// </summary>
        public virtual bool showSaveSelError
        {
            // Used as a pulse: setting true and then false raises two change notifications and
            // leaves the flag false.
            get { return PropertyValue<bool>("showSaveSelError"); }
            set { SetPropertyValue("showSaveSelError", value); }
        }

        /// <summary>
        /// Gets a message regarding duplicate save
        /// </summary>
        public virtual bool showFileExistsWarning
        {
            get { return PropertyValue<bool>("showFileExistsWarning"); }
            set { SetPropertyValue("showFileExistsWarning", value); }
        }

        /// <summary>
        /// Gets a message regarding selection not saved
        /// </summary>
        public virtual bool showSelSaveWarning
        {
            get { return PropertyValue<bool>("showSelSaveWarning"); }
            set { SetPropertyValue("showSelSaveWarning", value); }
        }

        /// <summary>
        /// Gets a message regarding missing view selection
        /// </summary>
        public virtual bool showViewValidateError
        {
            get { return PropertyValue<bool>("showViewValidateError"); }
            set { SetPropertyValue("showViewValidateError", value); }
        }

        /// <summary>
        /// Gets the result of the shown warning
        /// </summary>
        public virtual MessageBoxResult warningResult
        {
            // ConfirmOnOK reads this right after pulsing a warning flag, so it must be set by
            // whatever handles that notification before the setter returns.
            get { return PropertyValue<MessageBoxResult>("warningResult"); }
            set { SetPropertyValue("warningResult", value); }
        }

        /// <summary>
        /// Gets the collection of slected category
        /// </summary>
        public virtual CRevItemCheckDlgVM categoryDlg
        {
            get { return PropertyValue<CRevItemCheckDlgVM>("categoryDlg"); }
            set { SetPropertyValue("categoryDlg", value); }
        }

        /// <summary>
        /// Gets the central model description
        /// </summary>
        public virtual string centralFilePath
        {
            // Set only when the source model has a central server path, and not cleared when a
            // later source has none.
            get { return PropertyValue<string>("centralFilePath"); }
            set { SetPropertyValue("centralFilePath", value); }
        }
        #endregion
        #region -Private variables

        private RelayCommand m_exportButtonCommand;

        private RelayCommand m_catButtonCommand;

        /// <summary>
        /// Backing delegate for the SelectionsChanged event; its add and remove accessors combine
        /// and remove handlers here.
        /// </summary>
        private EventHandler m_selectionsChanged;

        /// <summary>
        /// Master item lists built from the source model; the available and selected lists are
        /// views over the same item objects.
        /// </summary>
        private List<CRevGroupItemVM> m_allLinks;
        private List<CRevGroupItemVM> m_allViewAndSheets;
        private List<CRevGroupItemVM> m_allScheduleAndLegends;
        /// <summary>
        /// The last target path ConfirmOnOK accepted; a repeat OK with an identical string,
        /// compared case-sensitively, skips the existence, lock and overwrite checks.
        /// </summary>
        private string m_checkedPath;
        /// <summary>
        /// Written only by LoadSelection, which holds it true while rewriting IsActive flags.
        /// </summary>
        private bool m_selfChange;

        /// <summary>
        /// Default selection XML shared by all instances of this class for the life of the process.
        /// </summary>
        static private string sm_selectionXml;

        /// <summary>
        /// CRevModelCleanUpDialogData.
        /// </summary>
        private CRevModelCleanUpDialogData m_dataModel;

        /// <summary>
        /// Gets the export and purge button new command
        /// </summary>
        public RelayCommand exportButtonCommand
        {
            get { return m_exportButtonCommand; }
            set { m_exportButtonCommand = value; }
        }

        /// <summary>
        /// Gets the open category dialog button command
        /// </summary>
        public RelayCommand catButtonCommand
        {
            get { return m_catButtonCommand; }
            set { m_catButtonCommand = value; }
        }
        #endregion

        #region -Protected methods
        #region IConfirmOnExitVM
        /// <summary>
        /// Confirm, that it is ok to proceed with pressing OK
        /// </summary>
        public virtual bool ConfirmOnOK()
        {
            // The cast assumes the selected list's Items is a ListCollectionView. With no view or
            // sheet selected, OK is refused after pulsing the error flag.
            if (((System.Windows.Data.ListCollectionView)selectedViewSheetList.Items).Count == 0)
            {
                showViewValidateError = true;
                showViewValidateError = false;

                return false;
            }


            // Save selection
            if (exportFileSelection.CanExecuteSaveButtonCommand())
            {
                showSelSaveWarning = true;
                showSelSaveWarning = false;

                // Cancel stops OK; Yes continues only if the file save succeeds; any other answer
                // continues without saving.
                if (warningResult == MessageBoxResult.Cancel)
                {
                    return false;
                }

                if ((warningResult == MessageBoxResult.Yes) && !SaveSelection(exportFileSelection.TextField))
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }
            else
            {
                // Save selection, if any to default file
                SaveSelection(exportFileSelection.CanExecuteSaveButtonCommand() ? exportFileSelection.TextField : string.Empty);
            }

            // Confirm target
            string target = exportFileBrowse.TextField;
            // A null m_checkedPath never matches, so the first OK always runs the file checks
            // below.
            bool isSameFile = (m_checkedPath != null) && (m_checkedPath == target);

            if (isSameFile)
            {
                // Already checked this one -> ok
                GC.KeepAlive(this);
                return true;
            }

            bool shouldNotGo = false;
            // A target that does not exist yet passes without any prompt.
            if (File.Exists(target))
            {
                // A locked existing file is refused after the error pulse, with no overwrite
                // prompt.
                if (CRevUtil.IsFileLocked(new FileInfo(target)))
                {
                    showFileUsedError = true;
                    showFileUsedError = false;
                    shouldNotGo = true;
                }
                else
                {
                    showFileExistsWarning = true;
                    showFileExistsWarning = false;
                    
                    // Only an explicit No refuses an existing, unlocked file; Yes, Cancel or any
                    // other result lets OK proceed.
                    if (warningResult == MessageBoxResult.No)
                    {
                        shouldNotGo = true;
                    }
                }
            }

            if (shouldNotGo)
            {
                return false;
            }

            // Remembered only when OK is accepted, so a refused target is checked again next time.
            m_checkedPath = target;
            return true;
        }

        /// <summary>
        /// Confirm, that it is ok to proceed with pressing Cancel
        /// </summary>
        public virtual bool ConfirmOnCancel()
        {
            // Cancel is never blocked and no selection is saved on this path.
            return true;
        }
        #endregion

        /// <summary>
        /// Null when the path is a full path in an existing folder with the given extension;
        /// otherwise the error text.
        /// </summary>
        private static string checkValidPath(string path, string extension)
        {
            // The invalid-character test runs first, so the Path calls after it never see such
            // characters. For "C:\out\model.RVT" with C:\out existing and extension ".rvt", every
            // test passes and null is returned. For a root such as "C:\", GetDirectoryName gives
            // null, Directory.Exists returns false and the error text comes back.
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || !Path.IsPathRooted(path) ||
                !Directory.Exists(Path.GetDirectoryName(path)) ||
                !string.Equals(Path.GetExtension(path), extension, StringComparison.OrdinalIgnoreCase))
            {
                return CRevString.localStr(32560, "Erroneous file path.");
            }
            return null;
        }

        #region ValidatableModelBase
        /// <summary>
        /// Does property validation.
        /// </summary>
        /// <param name="propertyName">Pperty to validate.</param>
        public override string OnValidate(string propertyName)
        {
            // Null or an empty string means valid, which is how callers test the result with
            // string.IsNullOrEmpty. The target need not exist yet; its folder must.
            if (propertyName == "exportFileBrowse")
            {
                if (exportFileBrowse == null || string.IsNullOrEmpty(exportFileBrowse.TextField))
                {
                    GC.KeepAlive(this);

                    return CRevString.localStr(32560, "Erroneous file path.");
                }

                string val = exportFileBrowse.TextField;
                GC.KeepAlive(this);

                return checkValidPath(val, ".rvt");
            }

            if (propertyName == "exportFileOpen")
            {
                if (exportFileOpen == null || string.IsNullOrEmpty(exportFileOpen.TextField))
                {

                    GC.KeepAlive(this);
                    return CRevString.localStr(32560, "Erroneous file path.");
                }

                string val = exportFileOpen.TextField;

                // The source model must already exist, in addition to passing the path checks.
                if (!File.Exists(val))
                {
                    GC.KeepAlive(this);
                    return CRevString.localStr(32560, "Erroneous file path.");
                }


                GC.KeepAlive(this);

                return checkValidPath(val, ".rvt");
            }

            // The selection file must exist and end in .xml, compared case-insensitively.
            if (propertyName == "exportFileSelection")
            {
                if (exportFileSelection == null || string.IsNullOrEmpty(exportFileSelection.TextField))
                {
                    GC.KeepAlive(this);
                    return CRevString.localStr(32560, "Erroneous file path.");
                }

                string val = exportFileSelection.TextField;
                if (!File.Exists(val))
                {
                    GC.KeepAlive(this);
                    return CRevString.localStr(32560, "Erroneous file path.");
                }

                GC.KeepAlive(this);

                return checkValidPath(val, ".xml");
            }

            // Any other property name falls through to the base class validation.
            return base.OnValidate(propertyName);
        }

        #endregion

        /// <summary>
        /// Gets called whenever the selections or options are modified
        /// </summary>
        public virtual event EventHandler SelectionsChanged
        {
            // Synchronized locks on the instance, so two threads adding or removing handlers at
            // once can't lose an update to m_selectionsChanged.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_selectionsChanged = (EventHandler)Delegate.Combine(m_selectionsChanged, value);

                GC.KeepAlive(this);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_selectionsChanged = (EventHandler)Delegate.Remove(m_selectionsChanged, value);

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Gets called to notify, that the selections or options are modified
        /// </summary>
        protected virtual void raise_SelectionsChanged(System.Object value0, EventArgs value1)
        {
            EventHandler eh = null;
            // The delegate is copied to a local first, so a handler removed on another thread
            // after the null check can't leave a null delegate to invoke.
            eh = m_selectionsChanged;

            if (eh != null)
            {
                eh(value0, value1);
            }
        }

        #endregion
        #region -Private methods
        #endregion

    }
}
