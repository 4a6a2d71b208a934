// Replaces Welvidor.WPFAPI's WindowConfiguration (maker's WPF library): the view model, state id and placement a window is shown with.
namespace Welvidor.WPFAPI.Views.Utils
{
    public partial class WindowConfiguration
    {
        public object ViewModel { get; set; }

        /// <summary>Id under which the view model's restorable state is saved; none when empty.</summary>
        public string Id { get; set; }

        public WindowConfigurationFLags Flags { get; set; }

        public bool RestoreState { get; set; }

        public static WindowConfiguration Create(object viewModel, string id, WindowConfigurationFLags flags)
        {
            return new WindowConfiguration
            {
                ViewModel = viewModel,
                Id = id,
                Flags = flags,
                RestoreState = !string.IsNullOrEmpty(id),
            };
        }
    }
}
