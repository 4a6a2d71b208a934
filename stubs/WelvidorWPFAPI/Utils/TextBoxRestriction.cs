// Replaces Welvidor.WPFAPI's TextBoxRestriction (maker's WPF library): an attached property that lets a text box take only the given characters.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.WPFAPI.Utils
{
    public static partial class TextBoxRestriction
    {
        public static readonly DependencyProperty RestrictValidCharsProperty = DependencyProperty.RegisterAttached(
            "RestrictValidChars", typeof(string), typeof(TextBoxRestriction), new PropertyMetadata(null, OnRestrictValidCharsChanged));

        public static string GetRestrictValidChars(DependencyObject obj)
        {
            return (string)obj.GetValue(RestrictValidCharsProperty);
        }

        public static void SetRestrictValidChars(DependencyObject obj, string value)
        {
            obj.SetValue(RestrictValidCharsProperty, value);
        }

        private static void OnRestrictValidCharsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TextBox textBox))
                return;
            textBox.PreviewTextInput -= OnPreviewTextInput;
            if (!string.IsNullOrEmpty(e.NewValue as string))
                textBox.PreviewTextInput += OnPreviewTextInput;
        }

        private static void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string valid = GetRestrictValidChars((DependencyObject)sender);
            if (!string.IsNullOrEmpty(valid) && e.Text.Any(c => valid.IndexOf(c) < 0))
                e.Handled = true;
        }
    }
}
