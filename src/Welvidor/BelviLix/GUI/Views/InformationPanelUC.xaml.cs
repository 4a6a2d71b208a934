/*
 * User control whose DetailsVisibility dependency property is copied onto its XAML element named
 * ScrollDetails each time the value changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for InformationPanelUC.xaml
    /// </summary>
    public partial class InformationPanelUC : UserControl
    {
        public InformationPanelUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to Visible; the change callback does not run for the default, so ScrollDetails
        /// keeps its markup visibility until a different value is set.
        /// </summary>
        public static readonly DependencyProperty DetailsVisibilityProperty =
            DependencyProperty.Register("DetailsVisibility", typeof(Visibility), typeof(InformationPanelUC),
            new FrameworkPropertyMetadata(Visibility.Visible, OnDetailsVisibilityPropertyChanged));

        public Visibility DetailsVisibility
        {
            set { SetValue(DetailsVisibilityProperty, value); }
            get { return (Visibility)GetValue(DetailsVisibilityProperty); }
        }

        private static void OnDetailsVisibilityPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            InformationPanelUC userControl = source as InformationPanelUC;
            // The element is looked up by name on each change; when it is missing or not a
            // UIElement the new value is ignored.
            object tmpObject = userControl.FindName("ScrollDetails");
            if (tmpObject != null && tmpObject is UIElement)
            {
                UIElement targetElement = tmpObject as UIElement;
                targetElement.Visibility = (Visibility)e.NewValue;
            }
        }
    }
}
