/*
 * Window whose constructor only loads its XAML layout, with no other code-behind.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.Plugins.Clash.UI.Views
{

    public partial class ClearanceGridRangeUI : Window
    {
        public ClearanceGridRangeUI()
        {
            InitializeComponent();

        }

    }
}
