/*
 * Code-behind for a window whose layout and behaviour come entirely from its XAML, which the
 * constructor loads through InitializeComponent.
 */
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for RiserDiagramWindow.xaml
    /// </summary>
    public partial class RiserDiagramWindow : WindowBase
    {
        public RiserDiagramWindow() : base()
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
