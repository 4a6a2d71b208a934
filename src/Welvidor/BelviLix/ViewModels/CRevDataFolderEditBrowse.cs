/*
 * Browse button view model for a data folder path. After each base browse, it checks that the
 * chosen folder contains both FamilyTemplates and Design subfolders. If either is missing, it
 * triggers a warning on the owner options view model and reads the answer. Yes keeps the chosen
 * path; any other answer restores the earlier text and reopens the browser. The loop ends on
 * cancel, on Yes, or when a valid folder is picked.
 */
using BelviLix.Plugins.Features1.UI.ViewModels;
using System.IO;
using System.Reflection;
using System.Windows;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    class CRevDataFolderEditBrowse : CRevBrowseEditAndButtonVM
    {
        #region Constructor
        public CRevDataFolderEditBrowse(CRevOptionsVM ownerVm, string buttonText) : base(buttonText)
        {
            // The owner is needed to raise the data folder warning and to read back the user's
            // answer.
            m_ownerVm = ownerVm;
        }// public CRevDataFolderEditBrowse(CRevOptionsVM ownerVm, string buttonText) ...
        #endregion
        #region Overriden methods
        protected override void ExecuteButtonCommand()
        {
            string dataDirectoryPath = null;
            int checkResult           = 0;

            dataDirectoryPath = null;

            // Snapshot of the text before any browsing. It is restored whenever the user declines
            // to keep an invalid folder.
            string oldValue = (string)TextField.Clone();

            while (true)
            {
                // call our parent
                base.ExecuteButtonCommand();

                // Cancelling leaves the loop at once, with no further check of the path.
                if(BrowseCancelled)
                {
                    break;
                }

                dataDirectoryPath = TextField;

                // Yields 1 only when both subfolders exist. For example, a folder with
                // FamilyTemplates but no Design yields 0 and triggers the warning.
                checkResult =
                    (Directory.Exists(dataDirectoryPath + "\\FamilyTemplates") &&
                     Directory.Exists(dataDirectoryPath + "\\Design"))
                    ? 1 : 0;

                if (1 != checkResult)
                {
                    // The flag is set true and straight back to false. warningResult is read right
                    // after, so this code relies on the owner's setter showing the warning
                    // synchronously and storing the answer.
                    m_ownerVm.showDataFolderWarning = true;
                    m_ownerVm.showDataFolderWarning = false;

                    // Yes accepts the folder even though it fails the check.
                    if(m_ownerVm.warningResult == MessageBoxResult.Yes)
                           break;

                    // Revert to the original value
                    TextField = oldValue;
                }
                else
                {
                    break;
                }
            }
        }// protected override void ExecuteButtonCommand()
        #endregion // Overriden methods

        #region Memebers
        private CRevOptionsVM m_ownerVm;
        #endregion
    }// class CRevDataFolderEditBrowse : CRevBrowseEditAndButtonVM
}
