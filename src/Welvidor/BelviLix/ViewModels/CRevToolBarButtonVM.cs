using System.Windows.Input;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A tool bar button: its id, the command it runs and whether it stays down (StaticState).
    /// </summary>
    public class CRevToolBarButtonVM : VMBase
    {
        public CRevToolBarButtonVM(int id, ICommand command)
        {
            Id = id;
            Command = command;
            IsEnabled = true;
        }

        public int Id { get; }

        public ICommand Command { get; }

        public bool IsEnabled
        {
            get => PropertyValue<bool>();
            set => SetPropertyValue(value);
        }

        public bool StaticState
        {
            get => PropertyValue<bool>();
            set => SetPropertyValue(value);
        }
    }
}
