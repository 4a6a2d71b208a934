using System;
using System.Collections.ObjectModel;
using BelviLix.Plugins.Features1.UI.ViewModels;

namespace NorroVan.Models.ViewManager
{
    /// <summary>
    /// A row of the Add Parameter dialog: its dropdown and choice; a new choice is reported to
    /// Action with the old one.
    /// </summary>
    public class AddParameterControlInfo : NotifyPropertyChanged
    {
        private ViewManagerConlumnInfo selectedItem;

        public ObservableCollection<ViewManagerConlumnInfo> ShowDropdowmParameters { get; set; }

        public Action<ViewManagerConlumnInfo, ViewManagerConlumnInfo> Action { get; set; }

        public ViewManagerConlumnInfo SelectedItem
        {
            get { return selectedItem; }
            set
            {
                var old = selectedItem;
                selectedItem = value;
                Action?.Invoke(old, value);
                OnPropertyChanged(nameof(SelectedItem));
            }
        }
    }
}
