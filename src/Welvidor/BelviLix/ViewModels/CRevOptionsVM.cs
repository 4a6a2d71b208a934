using System.Windows;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The options window's view model: its data folder browser asks it to show the data folder
    /// warning and reads the user's answer back.
    /// </summary>
    internal class CRevOptionsVM : WindowVM
    {
        /// <summary>
        /// Pulsed to let the view show the warning about a data folder without FamilyTemplates and
        /// Design subfolders.
        /// </summary>
        public virtual bool showDataFolderWarning
        {
            get { return PropertyValue<bool>("showDataFolderWarning"); }
            set { SetPropertyValue("showDataFolderWarning", value); }
        }

        /// <summary>
        /// The answer the view writes back for the shown warning.
        /// </summary>
        public virtual MessageBoxResult warningResult
        {
            get { return PropertyValue<MessageBoxResult>("warningResult"); }
            set { SetPropertyValue("warningResult", value); }
        }
    }
}
