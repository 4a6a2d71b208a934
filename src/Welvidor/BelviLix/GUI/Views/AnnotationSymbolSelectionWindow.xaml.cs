using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for AnnotationSymbolSelectionWindow.xaml
    /// </summary>
    public partial class AnnotationSymbolSelectionWindow : WindowBase, IRevUserControlHost
    {
        public AnnotationSymbolSelectionWindow()
        {
            InitializeComponent();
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
