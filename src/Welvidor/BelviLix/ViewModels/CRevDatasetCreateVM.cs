using System;
using BelviLix.Plugins.Features1.UI.ViewModels;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Create a dataset: in a new dataset file (ExternalFile, the path checked by fileCheck) or in
    /// the project itself; Import asks for an import into it afterwards.
    /// </summary>
    public class CRevDatasetCreateVM : CRevDatasetManagementContentVM
    {
        public CRevDatasetCreateVM(string buttonText, string path, Func<string, bool> fileCheck) : base(DatasetOperationType.Create)
        {
            DatasetPath = new CRevBrowseEditAndButtonVM(buttonText) { TextField = path, BrowseResultValidation = fileCheck };
        }

        public CRevBrowseEditAndButtonVM DatasetPath { get; }

        public bool ExternalFile
        {
            get { return PropertyValue(() => ExternalFile); }
            set { SetPropertyValue(() => ExternalFile, value); }
        }

        public bool Import
        {
            get { return PropertyValue(() => Import); }
            set { SetPropertyValue(() => Import, value); }
        }

        public override bool ValidateContent()
        {
            return !ExternalFile || !string.IsNullOrEmpty(DatasetPath.TextField);
        }
    }
}
