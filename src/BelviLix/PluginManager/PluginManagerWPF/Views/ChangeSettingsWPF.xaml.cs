using BelviLix.PluginManager.PluginManagerWPF.ViewModels;

namespace BelviLix.PluginManager.PluginManagerWPF.Views
{
    /// <summary>The plugin manager's settings: source server and disciplines.</summary>
    public partial class ChangeSettingsWPF
    {
        public ChangeSettingsWPF(UpdateItemsVM updateItemsVM)
        {
            InitializeComponent();
            DataContext = new ChangeSettingsVM(updateItemsVM);
        }
    }
}
