/*
 * Gives a check-box panel two dependency properties, ItemWidth and PanelOrientation, for its XAML
 * or its host to bind to or set. Neither property has a change callback, so the code-behind does
 * nothing when they change.
 */
using Welvidor.BelviLix.GUI;
using System.Windows;
using System.Windows.Controls;


namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for MultipleCheckBoxesUC.xaml
    /// </summary>
    public partial class MultipleCheckBoxesUC : UserControl
    {
        public MultipleCheckBoxesUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default must be the double 200.0, because WPF rejects a default value that does not
        /// match the registered type double.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty =
          DependencyProperty.Register("ItemWidth", typeof(double), typeof(MultipleCheckBoxesUC),
          new UIPropertyMetadata(200.0));

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        /// <summary>
        /// The orientation is kept as the string "Horizontal" rather than an Orientation enum
        /// value.
        /// </summary>
        public static readonly DependencyProperty PanelOrientationProperty =
            DependencyProperty.Register("PanelOrientation", typeof(string), typeof(MultipleCheckBoxesUC),
            new FrameworkPropertyMetadata("Horizontal"));

        public string PanelOrientation
        {
            get { return (string)GetValue(PanelOrientationProperty); }
            set { SetValue(PanelOrientationProperty, value); }
        }
    }
}
