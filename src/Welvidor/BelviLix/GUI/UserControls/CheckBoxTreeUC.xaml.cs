/*
 * Code-behind for a check-box tree control that only loads its XAML and registers one double
 * dependency property, TreeMaxHeight, which defaults to 240.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for CheckBoxTreeUC.xaml
    /// </summary>
    public partial class CheckBoxTreeUC : UserControl
    {
        /// <summary>
        /// The default is written as 240.0 so it matches the registered double type, which WPF
        /// requires.
        /// </summary>
        public static readonly DependencyProperty TreeMaxHeightProperty = DependencyProperty.Register("TreeMaxHeight", typeof(double), typeof(CheckBoxTreeUC), new PropertyMetadata(240.0));

        public CheckBoxTreeUC()
        {
            InitializeComponent();
        }

        public double TreeMaxHeight
        {
            get { return (double)GetValue(TreeMaxHeightProperty); }
            set { SetValue(TreeMaxHeightProperty, value); }
        }
    }
}
