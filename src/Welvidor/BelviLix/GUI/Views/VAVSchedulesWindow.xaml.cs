/*
 * Code-behind for a schedules window; its behaviour comes wholly from the XAML, which the
 * constructor loads through InitializeComponent.
 */
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for VAVSchedulesWindow.xaml
    /// </summary>
    public partial class VAVSchedulesWindow : WindowBase
    {
        public VAVSchedulesWindow() : base()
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
