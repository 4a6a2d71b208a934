/*
 * Holds the state of a dialog that exports a generalized copy of the open project: which file to
 * open afterwards, the export path and a category checklist. The constructor proposes a path next
 * to the project. The path is checked by the same rules twice: first by the browse view model when
 * a file is chosen, then by ConfirmOnOK. The browse view model records an accepted path in
 * checkedPath, so OK only repeats the checks when the text has changed since. Errors and the
 * overwrite question are raised by setting a show flag true and back to false, and the answer is
 * read from warningResult.
 */
using BelviLix.Plugins.Features1.UI.ViewModels;
using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using System.IO;
using System.Windows;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    internal class CRevPrjGeneralizeOptionsVM : WindowVM, Welvidor.WPFAPI.ViewModels.Interfaces.IConfirmOnExitVM
    {
        /// <summary>
        /// Path of the open project. An export target equal to it, compared as exact strings, is
        /// refused both when browsing and on OK.
        /// </summary>
        private string currentProjectPathValue;
        /// <summary>
        /// Last export path that passed the checks, set by the browse command or by ConfirmOnOK; it
        /// stays null until then.
        /// </summary>
        private string checkedPathValue;
        private Welvidor.WPFAPI.Utils.RelayCommand catButtonCommandValue;
        public CRevPrjGeneralizeOptionsVM(string projectPath, System.Collections.Generic.List<string> catStrs)
        {
            string generalizedPath;
            System.Action<object> catAction;
            string browseText = null;

            catAction = null;
            generalizedPath = null;

            currentProjectPath = projectPath;
            // Set to true before originalOpen below. If it still read false, the originalOpen
            // setter would also switch exportedOpen on.
            originalOpenAllowed = true;

            browseText = CRevString.localStr(32522, "Browse...");
            // Stored through SetPropertyValue rather than the exportBrowse setter, because the
            // owner link is already passed to the constructor.
            SetPropertyValue<CRevBrowseEditAndButtonVM>("exportBrowse", (CRevBrowseEditAndButtonVM)new CRevGeneralExportFileBrowseVM(this, browseText));
            // The path can also be typed. ConfirmOnOK therefore has to check text that never went
            // through the browse checks.
            exportBrowse.TextFieldReadOnly = false;

            SetPropertyValue<CRevItemCheckDlgVM>("categoryDlg", new CRevItemCheckDlgVM(CRevString.localStr(32524, "Select Categories"), catStrs));
            catAction = new System.Action<object>(catButtonCmdExecute);
            catButtonCommand = new Welvidor.WPFAPI.Utils.RelayCommand(catAction);

            originalOpen = true;

            // Example: a projectPath of C:\Work\Tower.rvt gives C:\Work\Tower_generalized.rvt; the
            // project's own extension is dropped.
            generalizedPath = (System.IO.Path.GetDirectoryName(currentProjectPath) + "\\") + System.IO.Path.GetFileNameWithoutExtension(currentProjectPath);
            generalizedPath = generalizedPath + "_generalized.rvt";
            exportBrowse.TextField = generalizedPath;

            System.GC.KeepAlive((object)this);
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorablePropertyAttribute()]
        public bool originalOpen
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;

                result = PropertyValue<bool>("originalOpen");
                return result;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                SetPropertyValue<bool>("originalOpen", value);
                // When opening the original is not allowed, choosing it leaves originalOpen on but
                // also switches exportedOpen on.
                if (value && !originalOpenAllowed)
                {
                    exportedOpen = true;
                }
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorablePropertyAttribute()]
        public bool bothOpen
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;

                result = PropertyValue<bool>("bothOpen");
                return result;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                SetPropertyValue<bool>("bothOpen", value);
                // Same rule as originalOpen: when the original may not open, choosing both also
                // switches exportedOpen on.
                if (value && !originalOpenAllowed)
                {
                    exportedOpen = true;
                }
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorablePropertyAttribute()]
        public virtual bool exportedOpen
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;

                result = PropertyValue<bool>("exportedOpen");
                return result;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                SetPropertyValue<bool>("exportedOpen", value);
            }
        }

        public bool originalOpenAllowed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;

                result = PropertyValue<bool>("originalOpenAllowed");
                return result;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                SetPropertyValue<bool>("originalOpenAllowed", value);
                // Disallowing the original forces the exported file to open and clears both
                // choices that would open the original. Clearing goes through their setters with
                // false, which makes no further change. Setting the property back to true restores
                // nothing.
                if (!value)
                {
                    exportedOpen = true;
                    if (originalOpen)
                    {
                        originalOpen = false;
                    }
                    if (bothOpen)
                    {
                        bothOpen = false;
                    }
                }
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorablePropertyAttribute()]
        public CRevBrowseEditAndButtonVM exportBrowse
        {
            get
            {
                CRevBrowseEditAndButtonVM result;

                result = PropertyValue<CRevBrowseEditAndButtonVM>("exportBrowse");
                return result;
            }

            set
            {
                // Only an exact type match is relinked; derived types are not. A browse view model
                // made by Clone still points at its source's owner, and this step points it at
                // this instance. value must not be null, since GetType is called on it.
                if (((System.Object)value).GetType() == typeof(CRevGeneralExportFileBrowseVM))
                {
                    ((CRevGeneralExportFileBrowseVM)((System.Object)value)).ownerVM = this;
                }
                SetPropertyValue<CRevBrowseEditAndButtonVM>("exportBrowse", value);
            }
        }

        public virtual CRevItemCheckDlgVM categoryDlg
        {
            get
            {
                CRevItemCheckDlgVM result;

                result = PropertyValue<CRevItemCheckDlgVM>("categoryDlg");
                return result;
            }

            set
            {
                SetPropertyValue<CRevItemCheckDlgVM>("categoryDlg", value);
            }
        }

        public string currentProjectPath
        {
            get
            {
                string result;

                result = currentProjectPathValue;
                return result;
            }

            set
            {
                currentProjectPathValue = value;
            }
        }

        public string checkedPath
        {
            get
            {
                string result;

                result = checkedPathValue;
                return result;
            }

            set
            {
                checkedPathValue = value;
            }
        }

        public Welvidor.WPFAPI.Utils.RelayCommand catButtonCommand
        {
            get
            {
                Welvidor.WPFAPI.Utils.RelayCommand r;

                r = catButtonCommandValue;
                return r;
            }

            set
            {
                catButtonCommandValue = value;
            }
        }

        public virtual bool showFileSameError
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;

                result = PropertyValue<bool>("showFileSameError");
                return result;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                SetPropertyValue<bool>("showFileSameError", value);
            }
        }

        public virtual bool showFileNameError
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;

                result = PropertyValue<bool>("showFileNameError");
                return result;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                SetPropertyValue<bool>("showFileNameError", value);
            }
        }

        public virtual bool showFileUsedError
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;

                result = PropertyValue<bool>("showFileUsedError");
                return result;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                SetPropertyValue<bool>("showFileUsedError", value);
            }
        }

        public virtual bool showFileExistsWarning
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;

                result = PropertyValue<bool>("showFileExistsWarning");
                return result;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                SetPropertyValue<bool>("showFileExistsWarning", value);
            }
        }

        /// <summary>
        /// Answer to the overwrite question. Only No rejects the path; any other value accepts it.
        /// </summary>
        public virtual MessageBoxResult warningResult
        {
            get
            {
                MessageBoxResult result;

                result = PropertyValue<MessageBoxResult>("warningResult");
                return result;
            }

            set
            {
                SetPropertyValue<MessageBoxResult>("warningResult", value);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ConfirmOnOK()
        {
            string path;
            bool failed;
            string rvtPath = null;
            bool r;
            string extension = null;

            rvtPath = null;

            path = exportBrowse.TextField;
            // The text is unchanged since the browse command or an earlier OK accepted it, so no
            // checks or questions are repeated.
            if (checkedPath == path)
            {
                System.GC.KeepAlive((object)this);
                r = true;
            }
            else
            {
                failed = targetPathFails(path);
                // An existing file has already been accepted for overwriting by targetPathFails,
                // so its extension is kept. Only a new file is forced to .rvt.
                if (!failed && !File.Exists(path))
                {
                    try
                    {
                        extension = Path.GetExtension(path);
                        if (string.Compare(extension, ".rvt", true) != 0)
                        {
                            rvtPath = (Path.GetDirectoryName(path) + "\\") + Path.GetFileNameWithoutExtension(path);
                            rvtPath = rvtPath + ".rvt";
                            exportBrowse.TextField = rvtPath;
                            path = rvtPath;
                            // Changing the extension can make the path equal to the open project
                            // or to an existing file, so it is checked again.
                            failed = targetPathFails(rvtPath);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // Path methods throw ArgumentException for a malformed path, for example
                        // one with invalid characters. That is reported as a name error and the
                        // path fails.
                        showFileNameError = true;
                        showFileNameError = false;
                        failed = true;
                    }
                }
                if (failed)
                {
                    r = false;
                }
                else
                {
                    // Remembered so that a later OK with the same text returns true at once.
                    checkedPath = path;
                    r = true;
                }
            }
            return r;
        }

        /// <summary>
        /// The open project's own path is an error; an existing file is an error when locked and
        /// otherwise asks to overwrite. Returns true when the path can't be used.
        /// </summary>
        private bool targetPathFails(string path)
        {
            // Exact, case-sensitive string comparison.
            bool failed = path == currentProjectPath;
            if (failed)
            {
                // Setting the flag and clearing it at once makes each error a fresh change.
                showFileSameError = true;
                showFileSameError = false;
            }
            else if (File.Exists(path))
            {
                if (CRevUtil.IsFileLocked(new FileInfo(path)))
                {
                    showFileUsedError = true;
                    showFileUsedError = false;
                    failed = true;
                }
                else
                {
                    showFileExistsWarning = true;
                    showFileExistsWarning = false;
                    // warningResult is read right after the pulse, so it must be set while the
                    // showFileExistsWarning change is handled.
                    if (warningResult == MessageBoxResult.No)
                    {
                        failed = true;
                    }
                }
            }
            return failed;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ConfirmOnCancel()
        {
            bool result;

            // Cancel is never blocked.
            result = true;
            return result;
        }

        /// <summary>
        /// Opens the category checklist by setting its IsOpen. The command parameter is ignored.
        /// </summary>
        private void catButtonCmdExecute(object dmy)
        {
            ((ModalDlgVM)categoryDlg).IsOpen = true;
            System.GC.KeepAlive(this);
        }
    }
}
