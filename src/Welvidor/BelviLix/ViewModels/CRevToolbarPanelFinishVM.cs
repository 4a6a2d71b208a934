/*
 * Backs a finish panel with two RelayCommands. The constructor turns finishing on and wraps
 * finishCmdExecute and cancelCmdExecute in those commands. Each handler passes a fixed code to the
 * inherited ButtonClicked delegate, 3 for finish and 2 for cancel, when a delegate is attached.
 * OptionTemplateName returns the template key for this panel.
 */
using System;
using System.Reflection;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public class CRevToolbarPanelFinishVM : CRevToolbarPanelVM
    {
        public CRevToolbarPanelFinishVM()
        {
            // The flag is kept by the base class under the name "finishEnabled" rather than in a
            // field, and it starts as true.
            finishEnabled = true;
            Action<object> execute = this.finishCmdExecute;
            finishClicked = new Welvidor.WPFAPI.Utils.RelayCommand(execute);
            execute = this.cancelCmdExecute;
            cancelClicked = new Welvidor.WPFAPI.Utils.RelayCommand(execute);
        }

        public override string OptionTemplateName()
        {
            string sResult = "FinishPanelTemplate";
            return sResult;
        }

        public virtual bool finishEnabled
        {
            get
            {
                // The value is read back from the base store under the same key that the setter
                // writes.
                bool sResult = (bool)PropertyValue<bool>("finishEnabled");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("finishEnabled", value);
            }
        }

        public Welvidor.WPFAPI.Utils.RelayCommand finishClicked
        {
            get;
            set;
        }

        public Welvidor.WPFAPI.Utils.RelayCommand cancelClicked
        {
            get;
            set;
        }

        public void finishCmdExecute(object dmy)
        {
            // When no delegate is attached, the click is dropped and nothing else happens.
            if (ButtonClicked != null)
                ButtonClicked(3);

            GC.KeepAlive(this);
        }

        public void cancelCmdExecute(object dmy)
        {
            if (ButtonClicked != null)
                ButtonClicked(2);

            GC.KeepAlive(this);
        }
    }
}
