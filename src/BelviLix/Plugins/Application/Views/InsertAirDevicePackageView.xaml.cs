/*
 * A modal dialog for air device package input bound to the view model. Insert closes it with a
 * true dialog result only when the view model's validation passes, and otherwise shows the
 * validation message. Numeric boxes stay digit-only and non-empty because rejected or emptied text
 * is replaced with "0".
 */
using BelviLix.Plugins.Application.ViewModels;
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using BelviLix.Plugins.Models;

namespace BelviLix.Plugins.Application.Views
{
    /// <summary>
    ///     Interaction logic for InsertAirDevicePackageView.xaml
    /// </summary>
    public partial class InsertAirDevicePackageView : Window
    {
        private readonly AirDevicePackageViewModel viewModel;
        private readonly CustomerData customerData;

        public InsertAirDevicePackageView(AirDevicePackageViewModel viewModel, CustomerData customerData)
        {
            // DataContext is assigned before InitializeComponent, so the XAML bindings resolve
            // against the view model as soon as they are created.
            DataContext = viewModel;
            this.viewModel = viewModel;
            InitializeComponent();

            this.customerData = customerData;
        }

        private void InsertClick(object sender, RoutedEventArgs e)
        {
            var message = string.Empty;
            // Validate fills message through ref; on failure that text becomes the message box
            // body, captioned with the name and version taken from customerData.
            if (viewModel.Validate(ref message))
            {
                DialogResult = true;
                Close();
            }
            else
            {
                MessageBox.Show(message, customerData.GetApplicationNameVersion());
            }
        }

        private void NumericValuePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any non-digit, so input such as "a" or "-" is marked handled and
            // never reaches the box; the box is then reset to "0" instead of keeping its earlier
            // value.
            var regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);

            if (e.Handled)
            {
                var textbox = (TextBox) sender;
                textbox.Text = "0";
            }
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void NumericValueTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = (TextBox) sender;
            // Clearing the box, for example with backspace, writes "0" back; that raises
            // TextChanged again, but the text is then non-empty, so it stops there.
            if (text.Text == string.Empty)
                text.Text = "0";
        }
    }
}
