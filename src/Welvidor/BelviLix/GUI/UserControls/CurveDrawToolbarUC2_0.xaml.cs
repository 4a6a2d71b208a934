/*
 * Code-behind for a toolbar control derived from CRevBaseToolBarUC that only loads its XAML.
 */
using Welvidor.BelviLix.GUI.ViewModels;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for CurveDrawToolbar2_0UC.xaml
    /// </summary>
    public partial class CurveDrawToolbarUC2 : CRevBaseToolBarUC
    {
        public CurveDrawToolbarUC2()
        {
            InitializeComponent();
        }
    }
}
