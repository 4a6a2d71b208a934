/*
 * Code-behind for a user control that adds no logic of its own; its constructor only loads the
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.GUI.UserControls
{
    ///<summary>
    ///Interaction logic for EditAndButtonUC.xaml
    ///</summary>
    public partial class EditAndButtonUC : UserControl
    {
        public EditAndButtonUC()
        {
            InitializeComponent();
        }

    }
}
