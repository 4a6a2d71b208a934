/*
 * A user control with no code-behind logic, whose constructor only builds its XAML content.
 */
using Welvidor.BelviLix.GUI;
using System.Windows;
using System.Windows.Controls;


namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for ObjectSelectionListUC.xaml
    /// </summary>
    public partial class ObjectSelectionListUC : UserControl
    {
        public ObjectSelectionListUC()
        {
            InitializeComponent();
        }
    }
}
