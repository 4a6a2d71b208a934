/*
 * Code-behind that only loads the download result dialog's XAML layout.
 */
namespace BelviLix.PluginManager.PluginManagerWPF.Views
{
    public partial class DownloadResultDialogWPF
    {
        public DownloadResultDialogWPF()
        {
            InitializeComponent();
        }
    }
}
