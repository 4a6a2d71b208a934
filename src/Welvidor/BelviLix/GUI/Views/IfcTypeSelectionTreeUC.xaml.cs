using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for IfcTypeTreeViewUC.xaml
    /// </summary>
    public partial class IfcTypeTreeViewUC : UserControl
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public IfcTypeTreeViewUC()
        {
            InitializeComponent();
        }
    }
}
