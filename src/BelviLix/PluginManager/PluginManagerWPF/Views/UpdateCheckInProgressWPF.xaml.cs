namespace BelviLix.PluginManager.PluginManagerWPF.Views
{
    /// <summary>Shows the progress message as its content while plugins are checked.</summary>
    public partial class UpdateCheckInProgressWPF
    {
        public UpdateCheckInProgressWPF()
        {
            InitializeComponent();
        }
    }
}
