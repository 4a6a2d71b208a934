// Replaces Welvidor.WPFAPI's IModelDataSynchronizableVM (maker's WPF library): marks an item view model that keeps its model data in step.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface IModelDataSynchronizableVM
    {
    }
}
