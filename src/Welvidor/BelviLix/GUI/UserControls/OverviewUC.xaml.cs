using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    ///<summary>
    ///Interaction logic for OverviewUC.xaml
    ///</summary>
    public partial class OverviewUC : UserControl
    {
        /// <summary>
        /// Only loads the markup, which holds an empty Grid.
        /// </summary>
        public OverviewUC()
        {
            InitializeComponent();
        }
    }
}
