using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Welvidor.BelviLix.GUI.Utility
{
    /// <summary>
    /// Cell templates of the report grids (DataGridColumnsBehavior), built in code for columns
    /// known only at run time.
    /// </summary>
    public static class CRevDataGridDataTemplates
    {
        /// <summary>An image cell showing the row's image column.</summary>
        public static DataTemplate CreateImageTemplate(string source)
        {
            var image = new FrameworkElementFactory(typeof(Image));
            image.SetBinding(Image.SourceProperty, new Binding("[" + source + "]"));
            image.SetValue(FrameworkElement.HeightProperty, 24.0);
            return new DataTemplate { VisualTree = image };
        }

        /// <summary>
        /// A text cell showing the row's value; with a reference column, the reference value is shown
        /// beside it in the given text colour.
        /// </summary>
        public static DataTemplate CreateGridCellTemplate(string source1, Color color1, string source2, Color color2, string referenceColor)
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            panel.AppendChild(CreateText(source1, color1, null));
            if (!string.IsNullOrEmpty(source2))
                panel.AppendChild(CreateText(source2, color2, referenceColor));
            return new DataTemplate { VisualTree = panel };
        }

        private static FrameworkElementFactory CreateText(string source, Color background, string foreground)
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("[" + source + "]"));
            text.SetValue(TextBlock.BackgroundProperty, new SolidColorBrush(background));
            text.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 4, 0));
            if (foreground != null)
                text.SetValue(TextBlock.ForegroundProperty, new BrushConverter().ConvertFromString(foreground));
            return text;
        }
    }
}
