/*
 * Runs a spinner animation according to the boolean Running dependency property. The default is
 * false, so nothing spins until a host sets Running to true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for ProgressSpinnerUC.xaml
    /// </summary>
    public partial class ProgressSpinnerUC : UserControl
    {
        public ProgressSpinnerUC()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty RunningProperty =
            DependencyProperty.Register("Running", typeof(bool), typeof(ProgressSpinnerUC),
            new PropertyMetadata(false, new PropertyChangedCallback(OnRunningChanged)));

        public bool Running
        {
            get { return (bool)GetValue(RunningProperty); }
            set { SetValue(RunningProperty, value); }
        }

        /// <summary>
        /// Switching to true starts the "spinAnimation" storyboard from the control's resources,
        /// and switching to false stops it.
        /// </summary>
        protected static void OnRunningChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            var me = s as ProgressSpinnerUC;
            // The storyboard is looked up in the control's own Resources, not in application-wide
            // resources.
            var sb = me.Resources["spinAnimation"] as Storyboard;
            if ((bool)e.NewValue) sb.Begin();
            else sb.Stop();
        }
    }
}
