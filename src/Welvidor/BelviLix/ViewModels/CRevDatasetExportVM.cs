/*
 * Dataset export content whose only input is the target path, which fileCheck validates when it is
 * browsed.
 */
using System;
using BelviLix.Plugins.Features1.UI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>Export the project's dataset to a file (the path checked by fileCheck).</summary>
    public class CRevDatasetExportVM : CRevDatasetManagementContentVM
    {
        public CRevDatasetExportVM(string buttonText, Func<string, bool> fileCheck) : base(DatasetOperationType.Export)
        {
            ExportPath = new CRevBrowseEditAndButtonVM(buttonText) { BrowseResultValidation = fileCheck };
        }

        public CRevBrowseEditAndButtonVM ExportPath { get; }

        /// <summary>
        /// Accepts the export once the path text is non-empty; it does not check whether the file
        /// exists.
        /// </summary>
        public override bool ValidateContent()
        {
            return !string.IsNullOrEmpty(ExportPath.TextField);
        }
    }
}
