/*
 * Code-behind for a window whose only logic is a text-box select-all handler wired from the XAML.
 */
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Utils.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for SprinklerConnectionNodeWindow.xaml
    /// </summary>
    public partial class SprinklerConnectionNodeWindow : WindowBase
    {
        public SprinklerConnectionNodeWindow() : base()
        {
            InitializeComponent();
        }

        #region event handlers
        /// <summary>
        /// Checks OriginalSource, the element that actually raised the event. Events not from a
        /// TextBox stay unhandled, while setting Handled on a TextBox keeps later handlers from
        /// treating the event as unprocessed.
        /// </summary>
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            TextBox textBoxSource = e.OriginalSource as TextBox;
            if (textBoxSource != null)
            {
                textBoxSource.SelectAll();
                e.Handled = true;
            }
        }

        #endregion

        #region Internal methods

        #endregion

        #region private methods

        #endregion
    }
}
