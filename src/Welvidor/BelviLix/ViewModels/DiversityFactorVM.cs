/*
 * Backs a dialog that edits a diversity factor and a selection method. The constructor builds a
 * validated integer input field starting at 100 and sets the method to 1. It also wires an OK
 * command that is enabled only while the window is in use and the field holds a valid value.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public class DiversityFactorVM : WindowVM
    {
        #region Data Bound Properties

        [RestorableProperty]
        public InputFieldVM<int> DiversityFactor
        {
            get { return PropertyValue(() => DiversityFactor); }
            set { SetPropertyValue(() => DiversityFactor, value); }
        }

        public int SelectionMethod
        {
            get { return PropertyValue(() => SelectionMethod); }
            set { SetPropertyValue(() => SelectionMethod, value); }
        }
        #endregion

        public RelayCommand OkCommand {
            get; private set;
        }

        public DiversityFactorVM() {
            string errMsg = CRevString.localStr(60554, "Invalid format"); // virheformaatti
            // The lambda adapts CheckDiversityFactor's out parameter to the field's ref-based
            // validator; errMsg is passed as the field's own error text.
            DiversityFactor = new InputFieldVM<int>(errMsg, (int val, ref string err) => CheckDiversityFactor(val, out err));
            DiversityFactor.Value = 100;
            SelectionMethod = 1;

            System.Action<object> okCmd = new System.Action<object>(OkCmdExecute);
            System.Predicate<object> canOk = new System.Predicate<object>(CanOkCmdExecute);
            OkCommand = new RelayCommand(okCmd, canOk);
        }

        private void OkCmdExecute(object param) {
        }

        /// <summary>
        /// Only values above 100 are rejected, with a localized message; 100, zero and negative
        /// values pass with an empty error.
        /// </summary>
        private bool CheckDiversityFactor(int val, out string err)
        {
            err = string.Empty;
            if(val > 100)
            {
                err = CRevString.localStr(62406, "The maximum value is 100.");
                return false;
            }
            return true;
        }

        #region Private methods
        /// <summary>
        /// RelayCommand evaluates this to enable OK: it returns false while the window is not in
        /// use or the field value is invalid.
        /// </summary>
        private bool CanOkCmdExecute(object param)
        {
            if (!InUse)
            {
                return false;
            }

            if (! DiversityFactor.IsValueValid)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
