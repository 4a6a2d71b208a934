/*
 * Wraps an executability test and an action as a WPF command. Bound controls check CanExecute
 * again only after RaiseCanExecuteChanged is called.
 */
using System;
using System.Windows.Input;

namespace RenriRix.ViewModels
{
    /// <summary>
    /// A command that relays to the view model's methods.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Predicate<object> canExecute;

        private readonly Action<object> execute;

        public RelayCommand(Predicate<object> canExecute, Action<object> execute)
        {
            this.canExecute = canExecute;
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A null test leaves the command always executable.
        /// </summary>
        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);

        /// <summary>
        /// The action is not checked for null, so it must be given.
        /// </summary>
        public void Execute(object parameter) => execute(parameter);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
