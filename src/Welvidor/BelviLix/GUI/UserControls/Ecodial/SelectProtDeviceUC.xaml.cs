using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls.Ecodial
{
    /// <summary>
    /// Ecodial protective device selection dialog content (CRevUI shows it for an
    /// IRevEcodialSelectProtDeviceDlgVM).
    /// </summary>
    public partial class SelectProtDeviceUC : UserControl
    {
        public SelectProtDeviceUC()
        {
            InitializeComponent();
        }
    }
}
