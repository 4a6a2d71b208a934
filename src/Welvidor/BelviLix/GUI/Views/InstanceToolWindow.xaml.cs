using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for InstanceToolWindow.xaml
    /// </summary>
    public partial class InstanceToolWindow : WindowBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public InstanceToolWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the tree view
        /// </summary>
        public ProjectTreeViewUC TreeView
        {
            // Exposes the XAML-named tree view for callers outside the window.
            get { return this.treeView; }
        }
    }
}
