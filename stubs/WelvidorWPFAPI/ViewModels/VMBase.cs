// Replaces Welvidor.WPFAPI's VMBase (maker's WPF library): view-model base with a named value store and change notification.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class VMBase : ObservableVMBase
    {
        public void SetPropertyValue<T>(string propertyName, T value)
        {
            StoreValue(propertyName, value);
        }
    }
}
