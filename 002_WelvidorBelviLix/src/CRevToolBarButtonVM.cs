using System.Windows.Input;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A toolbar button: its id, whether it is enabled and whether it is pressed (StaticState).
    /// Its Command tells the toolbar of the click and then runs the command given.
    /// </summary>
    public class CRevToolBarButtonVM : VMBase
    {
        public CRevToolBarButtonVM(int id, ICommand command)
        {
            Id = id;
            innerCommand = command;
            Command = new RelayCommand(onClick, parameter => IsEnabled && (innerCommand == null || innerCommand.CanExecute(parameter)));
            SetPropertyValue("IsEnabled", true);
        }

        public int Id { get; }

        public ICommand Command { get; }

        internal ICommand innerCommand { get; }

        internal CRevToolBarVM toolBar { get; set; }

        public bool IsEnabled
        {
            get { return PropertyValue<bool>("IsEnabled"); }
            set { SetPropertyValue("IsEnabled", value); }
        }

        public bool StaticState
        {
            get { return PropertyValue<bool>("StaticState"); }
            set { SetPropertyValue("StaticState", value); }
        }

        private void onClick(object parameter)
        {
            toolBar?.buttonClicked(this);
            innerCommand?.Execute(parameter);
        }
    }
}
