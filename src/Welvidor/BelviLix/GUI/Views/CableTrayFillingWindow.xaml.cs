/*
 * WindowBase-derived window code-behind; the constructor only loads its XAML.
 */
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class CableTrayFillingWindow : WindowBase
    {
        public CableTrayFillingWindow()
        {
            InitializeComponent();
        }
    }
}
