/*
 * Code-behind for a modeless progress window; its one constructor only loads the layout defined in
 * the XAML markup.
 */
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for BatchExecutionProgressWindow.xaml
    /// </summary>
    public partial class BatchExecutionProgressWindow : ModelessWindowBase
    {
        public BatchExecutionProgressWindow()
        {
            InitializeComponent();
        }
    }
}
