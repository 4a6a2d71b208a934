// Replaces Welvidor.WPFAPI's ModalWindow (maker's WPF library): a dialog window showing a dialog view model through the template ContentSelectorFunc picks.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.WPFAPI.Views.Windows
{
    public partial class ModalWindow : Window
    {
        /// <summary>Picks the view (data template) for the dialog view model a ModalWindow shows.</summary>
        public static Func<ContentControl, DataTemplate> ContentSelectorFunc { get; set; }

        public ModalWindow(object dialogVM)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ContentControl content = new ContentControl { Content = dialogVM, DataContext = dialogVM };
            content.ContentTemplate = ContentSelectorFunc?.Invoke(content);
            Content = content;
            DataContext = dialogVM;
        }
    }
}
