using System.Collections.Generic;
using System.Windows.Input;
using Welvidor.WPFAPI.Utils;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// The project wizard window's model: its tabs, the one shown, and Apply/OK/Cancel on it.
    /// </summary>
    public class ProjectWizardVm : NotifyPropertyChanged
    {
        private MainInfo selectedItem;

        public List<MainInfo> Datas { get; set; } = new List<MainInfo>();

        /// <summary>
        /// A switch that the target's CanChangePredicate refuses keeps the current tab.
        /// </summary>
        public MainInfo SelectedItem
        {
            get { return selectedItem ??= Datas.Count > 0 ? Datas[0] : null; }
            set
            {
                if (value != selectedItem && value?.CanChangePredicate?.Invoke(value) != false)
                {
                    selectedItem = value;
                }
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// Another tab may be shown only when the current one has no unapplied edits.
        /// </summary>
        public bool IsCanChange(MainInfo target)
        {
            return selectedItem == null || !selectedItem.BaseVm.HasChanges;
        }

        public ICommand ApplyCommand => new RelayCommand(param => SelectedItem?.BaseVm.Apply(param));

        public ICommand OkCommand => new RelayCommand(param =>
        {
            SelectedItem?.BaseVm.Apply(param);
            (param as System.Windows.Window)?.Close();
        });

        public ICommand CancelCommand => new RelayCommand(param => (param as System.Windows.Window)?.Close());
    }
}
