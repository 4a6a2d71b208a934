// Replaces Welvidor.WPFAPI's WindowVM (maker's WPF library): view model of a window, told when it loads and closes, with restorable state.
using System.Resources;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class WindowVM : VMBase, IRestorableVM
    {
        public WindowVM()
        {
        }

        /// <summary>A window whose texts come from the given resources.</summary>
        public WindowVM(ResourceManager resources) : this()
        {
            Resources = resources;
        }

        public ResourceManager Resources { get; }

        /// <summary>Set when the user interrupted the window to act in Revit (InterruptCommand), with InterruptId telling which action.</summary>
        public bool Interrupted { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        public int InterruptId { get { return PropertyValue<int>(); } set { SetPropertyValue(value); } }

        public RelayCommand InterruptCommand { get { return PropertyValue<RelayCommand>(); } set { SetPropertyValue(value); } }

        /// <summary>Records the interrupt; the command parameter is the action's id.</summary>
        public virtual void ExecuteInterruptCommand(object param)
        {
            InterruptId = param == null ? 0 : System.Convert.ToInt32(param, System.Globalization.CultureInfo.InvariantCulture);
            Interrupted = true;
        }

        public bool IsWindowLoaded { get { return PropertyValue<bool>(); } private set { SetPropertyValue(value); } }

        /// <summary>Version written with a saved state; a state saved under another version is still applied.</summary>
        public virtual string RestorableUserConfigVersion => "1";

        public virtual VMState GetRestorableState()
        {
            return VMState.Capture(this);
        }

        public virtual void ApplyRestorableState(VMState state, string restorableVersion)
        {
            state?.ApplyTo(this);
        }

        public virtual void OnWindowLoaded()
        {
            IsWindowLoaded = true;
        }

        public virtual void OnWindowClosed(bool result)
        {
        }

        /// <summary>Asked before the window closes with OK (for IConfirmOnExitVM); true lets it close.</summary>
        public virtual bool ConfirmOnOK()
        {
            return true;
        }

        /// <summary>Asked before the window closes with Cancel (for IConfirmOnExitVM); true lets it close.</summary>
        public virtual bool ConfirmOnCancel()
        {
            return true;
        }
    }
}
