/*
 * Arranges two named panels, RadiobuttonsPanel and RangeListPanel, through dependency properties
 * whose change callbacks adjust the dock side, margin and column count. RangeListPosition decides
 * whether the radio panel is docked to the left or to the top, and it spaces the range list 5
 * units away on the matching side. RangeRadioColumnCount is checked to be between 1 and 5 and is
 * then copied to the radio panel's Columns. RangeListVisibility only stores its value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Welvidor.BelviLix.GUI.UserControls
{
    ///<summary>
    ///Interaction logic for RangeSelectionUC.xaml
    ///</summary>
    public partial class RangeSelectionUC : UserControl
    {
        /// <summary>
        /// Defaults to Right; because the callback runs only on a change, this code does not apply
        /// the default layout until the value is set to something else and back.
        /// </summary>
        public readonly static DependencyProperty RangeListPositionProperty =
          DependencyProperty.Register("RangeListPosition",
          typeof(RangeListPosition),
          typeof(RangeSelectionUC),
          new PropertyMetadata(RangeListPosition.Right, OnRangeListPositionChange));

        /// <summary>
        /// Defaults to 1; the callback rejects values outside 1 to 5.
        /// </summary>
        public readonly static DependencyProperty RangeRadioColumnCountProperty =
            DependencyProperty.Register("RangeRadioColumnCount",
            typeof(int),
            typeof(RangeSelectionUC),
            new PropertyMetadata(1, OnRadioColumnCountChanged));

        /// <summary>
        /// No callback is registered, so nothing here reacts to this value, and any effect depends
        /// on bindings to it.
        /// </summary>
        public readonly static DependencyProperty RangeListVisibilityProperty =
            DependencyProperty.Register("RangeListVisibility", typeof(Visibility), typeof(RangeSelectionUC), new PropertyMetadata(Visibility.Visible));

        public int RangeRadioColumnCount
        {
            get
            {
                return (int)GetValue(RangeRadioColumnCountProperty);
            }
            set
            {
                SetValue(RangeRadioColumnCountProperty, value);
            }
        }

        public RangeSelectionUC()
        {
            InitializeComponent();
        }

        public RangeListPosition RangeListPosition
        {
            get
            {
                return (RangeListPosition)GetValue(RangeListPositionProperty);
            }
            set
            {
                SetValue(RangeListPositionProperty, value);
            }
        }

        public Visibility RangeListVisibility
        {
            get
            {
                return (Visibility)GetValue(RangeListVisibilityProperty);
            }
            set
            {
                SetValue(RangeListVisibilityProperty, value);
            }
        }

        private static void OnRangeListPositionChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RangeSelectionUC RangeSelection = d as RangeSelectionUC;
            if (RangeSelection == null)
                return;

            // Right docks the radio buttons on the left and puts the 5-unit gap on the left of the
            // range list, so the list sits to their right; Bottom docks them on top with the gap
            // above the list; any other position changes nothing.
            if (e.NewValue.Equals(RangeListPosition.Right) == true)
            {
                DockPanel.SetDock(RangeSelection.RadiobuttonsPanel, Dock.Left);
                RangeSelection.RangeListPanel.Margin = new Thickness(5d, 0d, 0d, 0d);
            }

            else if (e.NewValue.Equals(RangeListPosition.Bottom) == true)
            {
                DockPanel.SetDock(RangeSelection.RadiobuttonsPanel, Dock.Top);
                RangeSelection.RangeListPanel.Margin = new Thickness(0d, 5d, 0d, 0d);
            }
        }
        private static void OnRadioColumnCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RangeSelectionUC RangeSelection = d as RangeSelectionUC;
            if (RangeSelection == null)
                return;

            int columnCount = (int)e.NewValue;
            // For example, 3 sets three columns, while 0 or 6 throws before Columns is touched.
            if(columnCount <= 0 || columnCount > 5)
            {
                throw new System.InvalidOperationException("Column count must be between 1 to 5");
            }

            RangeSelection.RadiobuttonsPanel.Columns = columnCount;
        }
    }
}
