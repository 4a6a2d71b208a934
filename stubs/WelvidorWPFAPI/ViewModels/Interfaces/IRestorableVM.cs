// Replaces Welvidor.WPFAPI's IRestorableVM (maker's WPF library): a view model whose [RestorableProperty] values are saved and restored.
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface IRestorableVM
    {
        string RestorableUserConfigVersion { get; }

        VMState GetRestorableState();

        void ApplyRestorableState(VMState state, string restorableVersion);
    }
}
