/*
 * When the control is first loaded, it gives keyboard focus to TextBoxValue and selects its
 * existing text, so that typing replaces it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for NewMergeParamConfUC.xaml
    /// </summary>
    public partial class NewMergeParamConfUC : UserControl
    {
        public NewMergeParamConfUC()
        {
            InitializeComponent();
            this.Loaded += (a, b) => { Keyboard.Focus(TextBoxValue); TextBoxValue.SelectAll(); };
        }
    }
}
