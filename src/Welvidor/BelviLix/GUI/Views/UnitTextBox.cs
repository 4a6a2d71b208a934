using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Text box for a length in the project's unit: takes only what can make a number.
    /// </summary>
    public class UnitTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            foreach (char c in e.Text)
            {
                if (!char.IsDigit(c) && c != '-' && !separator.Contains(c.ToString()))
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewTextInput(e);
        }
    }
}
