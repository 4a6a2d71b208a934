/*
 * Window whose code-behind only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.Plugins.Clash.UI.Views
{
    public partial class ClearanceSelectionUI : Window
    {
        public ClearanceSelectionUI() { InitializeComponent(); }
    }
}
