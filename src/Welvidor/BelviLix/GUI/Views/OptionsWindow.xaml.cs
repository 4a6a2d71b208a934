using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for OptionsWindow.xaml
    /// </summary>
    public partial class OptionsWindow : Window
    {
        public OptionsWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// In a window opened with ShowDialog, setting DialogResult already closes it, so Close is
        /// not needed to end the dialog.
        /// </summary>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // The DialogResult property is set to true, which will close the window
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Returns false, so the caller cannot tell a units change from Cancel by DialogResult
        /// alone.
        /// </summary>
        private void ButtonChangeunits_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
