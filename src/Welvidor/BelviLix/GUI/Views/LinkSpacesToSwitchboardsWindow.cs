/*
 * Window built on WindowBase. Its code-behind holds only the constructor, which loads the content
 * declared in the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;
#pragma warning disable CA1416 

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for LinkSpacesToSwitchboardsWindow.xaml
    /// </summary>
    public partial class LinkSpacesToSwitchboardsWindow : Welvidor.WPFAPI.Views.Utils.WindowBase
    {
        public LinkSpacesToSwitchboardsWindow()
        {
            InitializeComponent();
        }
    }
}
