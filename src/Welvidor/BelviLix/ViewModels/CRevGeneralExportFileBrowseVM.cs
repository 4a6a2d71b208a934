/*
 * Lets the user pick the export target through the base browse command and keeps asking until the
 * choice is accepted or the browse is cancelled. Each rejection or question is raised on the
 * owning options view model by pulsing one of its show flags. An accepted path is stored in the
 * owner's checkedPath, so the owner's OK check can skip a second round of questions for the same
 * text.
 */
using BelviLix.Plugins.Features1.UI.ViewModels;
using System;
using Welvidor.BelviLix;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System.IO;
using System.Windows;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    internal class CRevGeneralExportFileBrowseVM : CRevBrowseEditAndButtonVM
    {
        private CRevPrjGeneralizeOptionsVM ownerVMValue;
        public CRevGeneralExportFileBrowseVM(CRevPrjGeneralizeOptionsVM ownerVm, string buttonText) : base(buttonText)
        {
            ownerVM = ownerVm;
        }

        public CRevPrjGeneralizeOptionsVM ownerVM
        {
            get
            {
                CRevPrjGeneralizeOptionsVM result;

                result = ownerVMValue;
                return result;
            }

            set
            {
                ownerVMValue = value;
            }
        }

        /// <summary>
        /// The copy shares this instance's owner; assigning it to an options view model's
        /// exportBrowse property relinks it. A null or empty TextField is not copied, so the clone
        /// keeps whatever its constructor set.
        /// </summary>
        public override System.Object Clone()
        {
            System.Object r;

            var VMTmp = new CRevGeneralExportFileBrowseVM(ownerVM, (string)(ButtonText.Clone()));
            if (!string.IsNullOrEmpty(TextField))
                VMTmp.TextField = (string)(TextField.Clone());
            VMTmp.TextFieldReadOnly = TextFieldReadOnly;
            r = VMTmp;
            System.GC.KeepAlive((object)this);
            return r;
        }

        protected override void ExecuteButtonCommand()
        {
            bool retry;
            string path;
            string originalPath = null;

            path = null;
            retry = true;

            // Saved so that choosing the open project itself puts the previous text back before
            // the dialog reopens.
            originalPath = (string)(TextField.Clone());

            while (retry)
            {
                base.ExecuteButtonCommand();

                // Cancelling leaves checkedPath unchanged, so ConfirmOnOK still validates the
                // text.
                if (base.BrowseCancelled)
                {
                    System.GC.KeepAlive((object)this);
                    return;
                }

                path = TextField;
                retry = path == ownerVM.currentProjectPath;
                if (retry)
                {
                    // Setting the flag and clearing it at once makes each error a fresh change on
                    // the owner. The loop then reopens the browse dialog.
                    ownerVM.showFileSameError = true;
                    ownerVM.showFileSameError = false;
                    TextField = (string)(originalPath.Clone());
                }
                else if (File.Exists(path))
                {
                    if (CRevUtil.IsFileLocked(new FileInfo(path)))
                    {
                        ownerVM.showFileUsedError = true;
                        ownerVM.showFileUsedError = false;
                        retry = true;
                    }
                    else
                    {
                        ownerVM.showFileExistsWarning = true;
                        ownerVM.showFileExistsWarning = false;
                        // warningResult is read right after the pulse, so it must be set while the
                        // flag change is handled. Only No sends the user back to the browse
                        // dialog.
                        if (ownerVM.warningResult == MessageBoxResult.No)
                        {
                            retry = true;
                        }
                    }
                }
            }

            // Reached only after an accepted choice, for example a new file, or an unlocked
            // existing file the user agreed to overwrite.
            ownerVM.checkedPath = TextField;
            System.GC.KeepAlive((object)this);
        }
    }
}
