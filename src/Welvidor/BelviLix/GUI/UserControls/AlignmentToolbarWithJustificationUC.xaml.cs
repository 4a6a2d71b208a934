/*
 * Toolbar control derived from CRevBaseToolBarUC, adding justification to the alignment toolbar;
 * its constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class AlignmentToolbarWithJustificationUC : CRevBaseToolBarUC
    {
        public AlignmentToolbarWithJustificationUC()
        {
            InitializeComponent();
        }
    }
}
