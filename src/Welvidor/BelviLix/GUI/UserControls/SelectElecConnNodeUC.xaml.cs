/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content, with no
 * logic added.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    ///<summary>
    ///Interaction logic for SelectElecConnNodeUC.xaml
    ///</summary>
    public partial class SelectElecConnNodeUC : UserControl
    {
        public SelectElecConnNodeUC()
        {
            InitializeComponent();
        }
    }
}
