/*
 * Code-behind for a user control that only loads its markup, with no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for CheckBoxSelectAllUC.xaml
    /// </summary>
    public partial class CheckBoxSelectAllUC : UserControl
    {
        public CheckBoxSelectAllUC()
        {
            InitializeComponent();
        }
    }
}
