/*
 * Code-behind for a WPF window; the constructor only loads the XAML-defined content through
 * InitializeComponent and adds no logic.
 */
using System.Windows.Controls;

using Welvidor.WPFAPI.Views.UserControls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for SheetSetManager.xaml
    /// </summary>
    public partial class SheetSetManager : WindowBase
    {
        #region Construction

        public SheetSetManager()
        {
            InitializeComponent();
        }

        #endregion
    }
}
