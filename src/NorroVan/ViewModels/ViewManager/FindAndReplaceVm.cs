using System.Collections.Generic;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.Models.ViewManager;
using Welvidor.WPFAPI.Utils;

namespace NorroVan.ViewModels.ViewManager
{
    /// <summary>
    /// The Find and Replace dialog: the text column searched, the two texts, and whether only the
    /// selected views change.
    /// </summary>
    public class FindAndReplaceVm : NotifyPropertyChanged
    {
        public List<ViewManagerConlumnInfo> Datas { get; set; }

        public ViewManagerConlumnInfo SelectedItem { get; set; }

        public string FindKey { get; set; }

        public string ReplaceKey { get; set; }

        public bool IsPreselectedView { get; set; }

        public bool IsRadioEnable { get; set; }

        /// <summary>
        /// The label of the "all views" choice.
        /// </summary>
        public string AllViews { get; set; }

        public RelayCommand SaveCommand => new RelayCommand(param => ((System.Windows.Window)param).DialogResult = true);

        public RelayCommand CloseCommand => new RelayCommand(param => ((System.Windows.Window)param).DialogResult = false);
    }
}
