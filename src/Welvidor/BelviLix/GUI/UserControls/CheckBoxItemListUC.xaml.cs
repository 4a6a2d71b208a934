/*
 * Code-behind for a check-box list control that registers three dependency properties with
 * defaults (item width 200, orientation "Horizontal", second column visible) and otherwise only
 * loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for CheckBoxItemListUC.xaml
    /// </summary>
    public partial class CheckBoxItemListUC : UserControl
    {
        /// <summary>
        /// The default must be the double literal 200.0, because WPF rejects a default whose type
        /// differs from the registered double type, so a plain 200 would fail at registration.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty =
        DependencyProperty.Register("ItemWidth", typeof(double), typeof(CheckBoxItemListUC),
            new UIPropertyMetadata(200.0)); // default width

        /// <summary>
        /// Stored as a string, not an Orientation value, so any text is accepted here.
        /// </summary>
        public static readonly DependencyProperty PanelOrientationProperty =
          DependencyProperty.Register("PanelOrientation", typeof(string), typeof(CheckBoxItemListUC),
              new FrameworkPropertyMetadata("Horizontal")); // default orientation

        public static readonly DependencyProperty Column2VisibilityProperty =
            DependencyProperty.Register("Column2Visibility", typeof(Visibility),
                                        typeof(CheckBoxItemListUC),
                                        new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// XAML and bindings set the dependency property directly and skip this setter, so logic
        /// added to these accessors would not run for them.
        /// </summary>
        public Visibility Column2Visibility
        {
            get { return (Visibility)GetValue(Column2VisibilityProperty); }
            set { SetValue(Column2VisibilityProperty, value); }
        }

        public CheckBoxItemListUC()
        {
            InitializeComponent();
        }

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public string PanelOrientation
        {
            get { return (string)GetValue(PanelOrientationProperty); }
            set { SetValue(PanelOrientationProperty, value); }
        }
    }
}
