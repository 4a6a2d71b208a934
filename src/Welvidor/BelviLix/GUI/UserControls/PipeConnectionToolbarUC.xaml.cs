/*
 * A toolbar derived from CRevBaseToolBarUC whose code-behind only loads its XAML.
 */
using Welvidor.BelviLix.GUI;
using System.Windows;
using System.Windows.Controls;


namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for PipeConnectionToolbarUC.xaml
    /// </summary>
    public partial class PipeConnectionToolbarUC : CRevBaseToolBarUC
    {
        public PipeConnectionToolbarUC()
        {
            InitializeComponent();
        }
    }
}
