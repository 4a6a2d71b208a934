// Replaces Welvidor.WPFAPI's WindowVM (maker's WPF library): view model of a window, told when it loads and closes, with restorable state.
using System.Resources;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class WindowVM : VMBase, IRestorableVM
    {
        public WindowVM()
        {
            InUse = true;
        }

        /// <summary>A window whose texts come from the given resources.</summary>
        public WindowVM(ResourceManager resources) : this()
        {
            Resources = resources;
        }

        public ResourceManager Resources { get; }

        public bool InUse { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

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
