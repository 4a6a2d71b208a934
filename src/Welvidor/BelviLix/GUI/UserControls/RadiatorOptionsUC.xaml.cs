/*
 * Exposes two ICommand dependency properties, RadiatorSelectionCommand and GetSpaceValueCommand,
 * so that a host can bind commands for the control's XAML to invoke. Both default to null, which
 * means no command exists until one is bound or set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for RadiatorOptionsUC.xaml
    /// </summary>
    public partial class RadiatorOptionsUC : UserControl
    {
        public RadiatorOptionsUC()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Being a dependency property, this command can be set through a data binding from the
        /// parent's view model.
        /// </summary>
        public ICommand RadiatorSelectionCommand
        {
            get { return (ICommand)GetValue(RadiatorSelectionCommandProperty); }
            set { SetValue(RadiatorSelectionCommandProperty, value); }
        }

        public ICommand GetSpaceValueCommand
        {
            get { return (ICommand)GetValue(GetSpaceValueCommandProperty); }
            set { SetValue(GetSpaceValueCommandProperty, value); }
        }

        /// <summary>
        /// The registered names must match the wrapper property names for XAML bindings to resolve.
        /// </summary>
        public static readonly DependencyProperty RadiatorSelectionCommandProperty =
          DependencyProperty.Register("RadiatorSelectionCommand", typeof(ICommand), typeof(RadiatorOptionsUC), new PropertyMetadata(null));

        public static readonly DependencyProperty GetSpaceValueCommandProperty =
        DependencyProperty.Register("GetSpaceValueCommand", typeof(ICommand), typeof(RadiatorOptionsUC), new PropertyMetadata(null));
    }
}
