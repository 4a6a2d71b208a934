/*
 * Plain WindowBase subclass; all content comes from the paired XAML, which the constructor's
 * single InitializeComponent call builds at construction time.
 */
using System.Windows;
using System.Windows.Controls;
using PmResources;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for GenericDrainageManholeWindow.xaml
    /// </summary>
    public partial class GenericDrainageManholeWindow : WindowBase
    {
        public GenericDrainageManholeWindow()
        {
            InitializeComponent();
        }
    }
}
