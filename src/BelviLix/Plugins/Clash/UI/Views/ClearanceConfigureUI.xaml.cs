/*
 * Checks the height text box of a clearance configuration window as the user types. Non-numeric
 * text is reset to "0" without a message, and values outside 0 to 10000 show a message and are
 * reset to "0".
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// Clearance Plugin, Clearance Config
    /// </summary>
    public partial class ClearanceConfigureUI : Window
    {
        public ClearanceConfigureUI() { InitializeComponent(); }

        private bool IsNumeric(string value)
        {
            if (string.Equals(value, "")) { return false; }
            try { Convert.ToDecimal(value); return true; } catch (Exception) { }
            return false;
        }

        private void IgnoreHeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The box is taken from sender, so any TextBox attached to this handler is checked,
            // and a sender that is not a TextBox does nothing.
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                if (!IsNumeric(textBox.Text))
                {
                    textBox.Text = "0";
                    return;
                }

                if (Convert.ToDecimal(textBox.Text) < 0 || Convert.ToDecimal(textBox.Text) > 10000)
                {
                    MessageBox.Show(MCClashRes.UI_ValidToleranceTextInput, "BelviLix");
                    textBox.Text = "0";
                }
            }
        }
    }
}
