/*
 * Code-behind for a window whose dimension text boxes only accept digit input that still forms a
 * positive whole number.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelviLix.Plugins.Features1.UI.Views
{
    public partial class GenericAHUV : Window
    {
        public GenericAHUV()
        {
            InitializeComponent();
        }

        #region Local methods

        private bool IsNumeric(string value)
        {
            if (value == "") return false;
            try
            {
                double d = Convert.ToDouble(value);
                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// The existing text with the new input appended must be all digits and contain at least
        /// one non-zero digit; for example "0" and "1a" are rejected, while "10" and "05" are
        /// accepted. Setting Handled to true blocks the keystroke.
        /// </summary>
        private void DimensionTextCheck(object sender, TextCompositionEventArgs e)
        {
            if (sender is TextBox)
            {
                Regex r = new Regex(@"^[0-9]*[1-9][0-9]*$");
                string text = "";
                TextBox temp = (TextBox)sender;
                if (temp != null &&  temp.Text != null)
                {
                    text = temp.Text + e.Text;
                }
                else
                {
                    text = e.Text;
                }
                e.Handled = !r.IsMatch(text);
            }
        }
        #endregion Local methods
    }
}
