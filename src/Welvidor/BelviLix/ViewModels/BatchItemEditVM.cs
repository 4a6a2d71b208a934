using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The dialog naming a batch process: OK closes it only with a name that no other process has.
    /// </summary>
    internal class BatchItemEditVM : ModalDlgVM
    {
        private readonly Func<string, bool> nameExists;

        public BatchItemEditVM(Func<string, bool> nameExists)
        {
            this.nameExists = nameExists;
        }

        public string InputValue1 { get => PropertyValue<string>(); set => SetPropertyValue(value); }

        public string InputValue2 { get => PropertyValue<string>(); set => SetPropertyValue(value); }

        protected override bool CanExecuteOKCloseCOmmand()
        {
            string name = InputValue1?.Trim();
            return !string.IsNullOrEmpty(name) && !nameExists(name);
        }
    }
}
