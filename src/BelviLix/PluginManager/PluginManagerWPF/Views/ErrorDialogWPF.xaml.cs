/*
 * Code-behind that only loads the error dialog's XAML layout.
 */
namespace BelviLix.PluginManager.PluginManagerWPF.Views
{
    public partial class ErrorDialogWPF
    {
        public ErrorDialogWPF()
        {
            InitializeComponent();
        }
    }
}
