/*
 * Code-behind for a toolbar control derived from CRevBaseToolBarUC; the constructor only loads its
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class CurveDrawToolbarCableTrayConduitUC: CRevBaseToolBarUC
    {
        public CurveDrawToolbarCableTrayConduitUC()
        {
            InitializeComponent();
        }
    }
}
