// Replaces Welvidor.WPFAPI's WindowVM (maker's WPF library): view model of a window, told when it loads and closes, with restorable state.
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class WindowVM : VMBase, IRestorableVM
    {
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
        }

        public virtual void OnWindowClosed(bool result)
        {
        }
    }
}
