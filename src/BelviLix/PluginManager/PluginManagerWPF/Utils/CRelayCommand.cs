/*
 * Wraps an action as an ICommand that can always execute; CanExecuteChanged keeps no handlers, so
 * bound controls never re-query CanExecute.
 */
using System;
using System.Windows.Input;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
    /// <summary>A command that relays Execute to the action it was given.</summary>
    public class CRelayCommand : ICommand
    {
        private readonly Action<object> execute;

        public CRelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A null action given to the constructor throws here, not at construction.
            execute(parameter);
        }
    }
}
