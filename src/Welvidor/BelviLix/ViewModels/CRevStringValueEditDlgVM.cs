using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Dialog adding or editing one text value; OK closes it only when the value passes the
    /// caller's check (duplicates, forbidden characters).
    /// </summary>
    public class CRevStringValueEditDlgVM : ModalDlgVM
    {
        private readonly Func<string, bool, bool> valueCheck;

        public CRevStringValueEditDlgVM(Func<string, bool, bool> valueCheck)
        {
            this.valueCheck = valueCheck;
            InputValue1 = string.Empty;
        }

        /// <summary>Title while an existing value is edited.</summary>
        public string EditText { get; set; }

        /// <summary>Title while a new value is added.</summary>
        public string AddText { get; set; }

        public bool IsEdit
        {
            get => PropertyValue<bool>();
            set
            {
                SetPropertyValue(value);
                Tittle = value ? EditText : AddText;
            }
        }

        public string Message { get => PropertyValue<string>(); set => SetPropertyValue(value); }

        public string InputValue1 { get => PropertyValue<string>(); set => SetPropertyValue(value); }

        protected override void ExecuteOKCloseCommand()
        {
            if (valueCheck(InputValue1, IsEdit))
                base.ExecuteOKCloseCommand();
        }
    }
}
