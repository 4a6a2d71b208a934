/*
 * Code-behind for a symbol selection window; the constructor only loads its XAML, and everything
 * else comes from the markup and the WindowBase base.
 */
using System.Windows;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for SymbolSelectionWindow.xaml
    /// </summary>
    public partial class SymbolSelectionWindow : WindowBase
    {
        public SymbolSelectionWindow() : base()
        {
            InitializeComponent();
        }

        #region event handlers

        #endregion

        #region Internal methods

        #endregion

        #region private methods

        #endregion
    }
}
