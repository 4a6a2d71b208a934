/*
 * Edit control that puts keyboard focus in NameTextBox with its text selected once shown.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class BatchConfItemEditUC : UserControl
    {
        public BatchConfItemEditUC()
        {
            InitializeComponent();
            // Waits for Loaded because focus cannot be set before the control is displayed.
            Loaded += (sender, args) =>
            {
                NameTextBox.Focus();
                NameTextBox.SelectAll();
            };
        }
    }
}
