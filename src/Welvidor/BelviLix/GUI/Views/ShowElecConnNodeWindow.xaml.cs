/*
 * Code-behind for a window that hosts a preview: once construction has loaded the XAML, a caller
 * passes a user control to SetUserControl, which hands it to the previewUC element's
 * PreviewControl property.
 */
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.GUI.UserControls;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class ShowElecConnNodeWindow : WindowBase, IRevUserControlHost
    {
        public ShowElecConnNodeWindow() : base()
        {
            InitializeComponent();
        }

        public void SetUserControl(UserControl userControl)
        {
            previewUC.PreviewControl = userControl;
        }

        #region event handlers

        #endregion

        #region Internal methods

        #endregion

        #region private methods

        #endregion
    }
}
