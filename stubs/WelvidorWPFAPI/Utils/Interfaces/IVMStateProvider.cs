// Replaces Welvidor.WPFAPI's IVMStateProvider (maker's WPF library): where saved view-model states are kept.
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.WPFAPI.Utils.Interfaces
{
    public interface IVMStateProvider
    {
        bool HasStateForVm(string vmId);

        bool GetRestorableState(IRestorableVM vm, string vmId, out string restoredVersion, out VMState state);

        bool SaveState(IRestorableVM vm, string vmId, VMState state);
    }
}
