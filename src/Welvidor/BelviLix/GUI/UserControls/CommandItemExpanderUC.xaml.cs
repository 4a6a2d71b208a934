/*
 * Code-behind for a WPF user control; its constructor only loads the paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

using Welvidor.BelviLix.GUI;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class CommandItemExpanderUC: UserControl
    {
        public CommandItemExpanderUC()
        {
            InitializeComponent();
        }
    }
}
