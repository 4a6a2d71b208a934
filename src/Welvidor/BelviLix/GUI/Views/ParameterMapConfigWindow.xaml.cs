using Welvidor.WPFAPI.Views.Utils;
using System;
using System.ComponentModel;
using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for ParameterMapConfigWindow.xaml
    /// </summary>
    public partial class ParameterMapConfigWindow : WindowBase
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ParameterMapConfigWindow()
        {
            InitializeComponent();
            // Focus is deferred to Loaded because the list cannot take focus before the window is
            // shown.
            Loaded += (sender, args) => {
                this.mapItemList.Focus();
            };
        }

        #endregion

        /// <summary>
        /// Closing event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Setting DialogResult throws InvalidOperationException when the window was not shown
            // modally, so the modeless case is swallowed.
            try
            {
                // Any close, including the title-bar button, reports true to a modal caller.
                this.DialogResult = true;
            }
            catch (InvalidOperationException)      // No problem, this window is allowed to close.
            {
            }
        }
    }
}
