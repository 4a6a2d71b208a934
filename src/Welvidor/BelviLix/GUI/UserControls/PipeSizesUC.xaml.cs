using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    ///<summary>
    ///Interaction logic for PipeSizesUC.xaml
    ///</summary>
    public partial class PipeSizesUC : UserControl
    {
        /// <summary>
        /// Only loads the markup; the PipeSizesList grid is left empty here.
        /// </summary>
        public PipeSizesUC()
        {
            InitializeComponent();
        }
    }
}
