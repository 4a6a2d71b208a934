/*
 * On load, the control focuses TextBoxFormulaName and selects its text, and it resets
 * ComboBoxParam whenever a wired combo box changes selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for ParameterFormulaInputUC.xaml
    /// </summary>
    public partial class ParameterFormulaInputUC : UserControl
    {
        public ParameterFormulaInputUC()
        {
            InitializeComponent();
            Loaded += (a, b) => { Keyboard.Focus(TextBoxFormulaName); TextBoxFormulaName.SelectAll(); };
        }

        /// <summary>
        /// Any selection change moves ComboBoxParam to its first item. For example, three items
        /// give index 0, and zero items give -1, which clears the selection.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxParam.Items.Count > 0)
            {
                ComboBoxParam.SelectedIndex = 0;
            }
            else
            {
                ComboBoxParam.SelectedIndex = -1;
            }
        }
    }
}
