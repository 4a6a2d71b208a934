using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelviLix.Plugins.Features1.UI.Views.Behavior
{
    public class TextBoxHelper : DependencyObject
    {
        // Identifies the TextBoxHelper.LimitByRegex attached property.
        public static readonly DependencyProperty LimitByRegexProperty = DependencyProperty.RegisterAttached("LimitByRegex", typeof(bool), typeof(TextBoxHelper), new PropertyMetadata(false, IsLimitByRegexChange));

        // Gets a value whether input restrictions are in place that prevent the user
        // from typing special characters.
        public static bool GetLimitByRegex(DependencyObject obj)
        {
            return (bool)obj.GetValue(LimitByRegexProperty);
        }

        // Sets a value whether input restrictions should be in place.
        public static void SetLimitByRegex(DependencyObject obj, bool value)
        {
            obj.SetValue(LimitByRegexProperty, value);
        }

        // Identifies the TextBoxHelper.IsOnlyNumber attached property.
        public static readonly DependencyProperty IsOnlyNumberProperty = DependencyProperty.RegisterAttached("IsOnlyNumber", typeof(bool), typeof(TextBoxHelper), new PropertyMetadata(false, OnIsOnlyNumberChange));

        // Identifies the TextBoxHelper.IsLimitSpecialChar attached property.
        public static readonly DependencyProperty IsLimitSpecialCharProperty = DependencyProperty.RegisterAttached("IsLimitSpecialChar", typeof(bool), typeof(TextBoxHelper), new PropertyMetadata(false, IsLimitByRegexChange));

        // Gets the value of the TextBoxHelper.IsOnlyNumber attached property.
        // If enabled, the user will only be able to enter numbers in a textBox.
        public static bool GetIsOnlyNumber(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsOnlyNumberProperty);
        }

        // Sets the value of the TextBoxHelper.IsOnlyNumber attached property.
        // If enabled, the user will only be able to enter numbers in a textBox.
        public static void SetIsOnlyNumber(DependencyObject obj, bool value)
        {
            obj.SetValue(IsOnlyNumberProperty, value);
        }

        // Gets a value whether special chars cannot be entered.
        public static bool GetIsLimitSpecialChar(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsLimitSpecialCharProperty);
        }

        // Sets a value whether special chars cannot be entered.
        public static void SetIsLimitSpecialChar(DependencyObject obj, bool value)
        {
            obj.SetValue(IsLimitSpecialCharProperty, value);
        }

        /// <summary>
        /// Turning the property on subscribes the digits-only handler and turning it off
        /// unsubscribes it. Targets that are not a TextBox are ignored.
        /// </summary>
        private static void OnIsOnlyNumberChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not TextBox textBox)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                textBox.PreviewTextInput += text_PreviewTextInput;
            }
            else
            {
                textBox.PreviewTextInput -= text_PreviewTextInput;
            }
        }

        /// <summary>
        /// LimitByRegex and IsLimitSpecialChar both use this callback, so either one attaches or
        /// detaches the same special-character handler.
        /// </summary>
        private static void IsLimitByRegexChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not TextBox textBox)
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                textBox.PreviewTextInput += IsLimitByRegex_PreviewTextInput;
            }
            else
            {
                textBox.PreviewTextInput -= IsLimitByRegex_PreviewTextInput;
            }
        }

        private static void IsLimitByRegex_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = LimitSpecialCharacter(e.Text);
        }

        private static void text_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Checks the box's current text plus the new input. For
            // example, text "12" plus typed "3" tests "123" and is allowed, while typed "a" is
            // blocked.
            e.Handled = ViewScaleLimit(((TextBox)sender).Text + e.Text);
        }

        /// <summary>
        /// Returns true, which blocks the input, unless the content is one or more digits and
        /// nothing else. An empty string is blocked.
        /// </summary>
        private static bool ViewScaleLimit(string content)
        {
            var regex = new Regex(@"^\d+$");
            return !regex.IsMatch(content);
        }

        /// <summary>
        /// Blocks only when the input contains no run of characters outside the listed set. "?" is
        /// blocked, but "a?" is allowed because "a" alone matches.
        /// </summary>
        private static bool LimitSpecialCharacter(string content)
        {
            //	\\:{}[]|;<>?~`
            var regex = new Regex("[^\\\\:{}\\[\\]|;<>?~\\`]+");
            bool result = regex.IsMatch(content);
            return !result;
        }
    }
}
