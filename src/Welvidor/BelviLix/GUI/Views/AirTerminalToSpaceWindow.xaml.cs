using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for AirTerminalToSpaceWindow.xaml
    /// </summary>
    public partial class AirTerminalToSpaceWindow : WindowBase, IRevUserControlHost
    {
        public AirTerminalToSpaceWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertiesUc"></param>
        public AirTerminalToSpaceWindow(UserControl propertiesUc)
            : this()
        {
            SetPropertiesControl(propertiesUc);
        }

        private void SetPropertiesControl(UserControl previewControl)
        {
            productPropertiesControl.Content = previewControl;
        }
        /// <summary>
        /// Is called to set the usercontrol which the window will initialize
        /// </summary>
        /// <param name="userControl"></param>
        public void SetUserControl(UserControl userControl)
        {
            previewUC.PreviewControl = userControl;
        }
    }
}
