/*
 * Lets the user pick a product size either from one sizes combo or from a width and height combo
 * pair, and shows the choice as summary text. Changing IsMinimized raises a bubbling Minimized or
 * Maximized event from gridRoot, and minimizing also refreshes the summary. The attached
 * ShowHiddenComboBox property opens or closes a combo, but only the combo that belongs to the mode
 * currently shown. Opening any drop-down makes it the active combo and starts a timer that closes
 * it. Moving the mouse into its popup stops the timer, and leaving the popup restarts it at 500
 * ms.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.GUI.UserControls
{
	public partial class ProductSizesUC : UserControl
	{
		#region Minimized event

		public static readonly RoutedEvent MinimizedEvent =
			EventManager.RegisterRoutedEvent("Minimized", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (ProductSizesUC));

		public event RoutedEventHandler Minimized
		{
			add { AddHandler(MinimizedEvent, value); }
			remove { RemoveHandler(MinimizedEvent, value); }
		}

		#endregion

		#region Maximized event

		public static readonly RoutedEvent MaximizedEvent =
			EventManager.RegisterRoutedEvent("Maximized", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (ProductSizesUC));

		public event RoutedEventHandler Maximized
		{
			add { AddHandler(MaximizedEvent, value); }
			remove { RemoveHandler(MaximizedEvent, value); }
		}

		#endregion

		#region IsMinimized property

		/// <summary>
		/// Defaults to true, so the control starts minimized; the callback runs only when the value
		/// actually changes.
		/// </summary>
		public static readonly DependencyProperty IsMinimizedProperty =
			DependencyProperty.Register("IsMinimized", typeof (bool), typeof (ProductSizesUC),
				new PropertyMetadata(
					true,
					OnIsMinimizedChanged
					));

		public bool IsMinimized
		{
			get { return (bool) GetValue(IsMinimizedProperty); }
			set { SetValue(IsMinimizedProperty, (bool) value); }
		}

		#endregion

		#region ShowHiddenComboBox property

		/// <summary>
		/// Attached so it can be set on combo boxes inside the control; the callback walks up the
		/// visual tree to find the owning ProductSizesUC.
		/// </summary>
		public static readonly DependencyProperty ShowHiddenComboBoxProperty = DependencyProperty.RegisterAttached(
			"ShowHiddenComboBox", typeof (bool), typeof (ProductSizesUC), new PropertyMetadata(
				false, OnShowHiddenComboBoxChanged));

		public static void SetShowHiddenComboBox(DependencyObject element, bool value)
		{
			element.SetValue(ShowHiddenComboBoxProperty, value);
		}

		public static bool GetShowHiddenComboBox(DependencyObject element)
		{
			return (bool) element.GetValue(ShowHiddenComboBoxProperty);
		}

		#endregion

		/// <summary>
		/// The combo whose drop-down opened most recently, and the only one the timer closes.
		/// </summary>
		private ComboBox activeCombo;
		/// <summary>
		/// A new instance is created on every start, so at most one live timer drives the closing.
		/// </summary>
		private DispatcherTimer comboTimer;


		public ProductSizesUC()
		{
			InitializeComponent();
			// Builds the summary once the control has loaded, so an initial selection shows before
			// any SelectionChanged fires.
			Loaded += (sender, args) => SetSummaryText();
		}

		private static void OnIsMinimizedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ProductSizesUC productSizesUc = (d as ProductSizesUC);

			if (productSizesUc.IsMinimized)
			{
				// Raise Minimized Event
				productSizesUc.gridRoot.RaiseEvent(new RoutedEventArgs(MinimizedEvent));
			}
			else
			{
				// Raise Maximized Event
				productSizesUc.gridRoot.RaiseEvent(new RoutedEventArgs(MaximizedEvent));
			}

			// Only minimizing recomputes the summary; maximizing leaves the text as it was.
			if (productSizesUc.IsMinimized)
				productSizesUc.SetSummaryText();
		}

		private static void OnShowHiddenComboBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ComboBox cb = d as ComboBox;
			ProductSizesUC sizeUC = StaticDialogUtils.FindVisualParent<ProductSizesUC>(d);

			if (cb == null || sizeUC == null)
				return;

			// Acts only on the combo for the visible mode: comboBoxSizes when
			// StackPanelWidthHeight is hidden, any other combo when it is visible. For example,
			// setting true on comboBoxSizes while the panel is visible does nothing.
			if (((cb == sizeUC.comboBoxSizes && sizeUC.StackPanelWidthHeight.Visibility != Visibility.Visible) ||
			     (cb != sizeUC.comboBoxSizes && sizeUC.StackPanelWidthHeight.Visibility == Visibility.Visible)))
			{
				if ((bool) e.NewValue)
					cb.IsDropDownOpen = true;
				else
					cb.IsDropDownOpen = false;
			}
		}

		private void OnComboListMouseLeave(object sender, MouseEventArgs e)
		{
			StartComboCloseTimer(new TimeSpan(0, 0, 0, 0, 500));
		}

		private void SetSummaryText()
		{
			textBlockSummary.Text = string.Empty;

			// With comboBoxSizes collapsed, the text is built from width and height, e.g. 100 and
			// 200 give "100 X 200". It stays empty unless both are selected.
			if (comboBoxSizes.Visibility == Visibility.Collapsed)
			{
				if (ComboWidth.SelectedItem != null && ComboHeight.SelectedItem != null)
					textBlockSummary.Text = $"{ComboWidth.SelectedItem.ToString()} X {ComboHeight.SelectedItem.ToString()}";
			}
			else
			{
				if (comboBoxSizes.SelectedItem != null)
					textBlockSummary.Text = comboBoxSizes.SelectedItem.ToString();
			}
			
		}

		private void ListsSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SetSummaryText();
		}

		private void OnSizeListTitleSizeChanged(object sender, SizeChangedEventArgs e)
		{
			Popup popup = (Popup) comboBoxSizes.Template.FindName("PART_Popup", comboBoxSizes);
			Popup popup2 = (Popup) comboBoxWidthHeight.Template.FindName("PART_Popup", comboBoxWidthHeight);

			// Popup's Reposition method is private, so it is called through reflection to move an
			// open popup after the title changes size; if it is not found, the step is skipped.
			if (popup != null && popup.IsOpen)
			{
				MethodInfo mi =
					typeof (Popup).GetMethod(
						"Reposition", BindingFlags.NonPublic | BindingFlags.Instance);

				if (mi != null)
				{
					mi.Invoke(popup, null);
				}
			}

			if (popup2 != null && popup2.IsOpen)
			{
				MethodInfo mi =
					typeof (Popup).GetMethod(
						"Reposition", BindingFlags.NonPublic | BindingFlags.Instance);

				if (mi != null)
				{
					mi.Invoke(popup2, null);
				}
			}
		}

		private void OnComboBoxDropDownOpened(object sender, EventArgs e)
		{
			// Set before the timer starts, because the timer's tick closes whatever combo is
			// stored here.
			activeCombo = ((ComboBox) sender);

			// Initial Timer
			StartComboCloseTimer(new TimeSpan(0, 0, 0, 1));

			// These handlers are attached on each opening of the drop-down; only MouseLeave is
			// detached again when the popup closes.
			Popup popup = (Popup) activeCombo.Template.FindName("PART_Popup", activeCombo);

			if (popup != null)
			{
				popup.MouseEnter += (o, args) => comboTimer.Stop();

				popup.MouseLeave += OnComboListMouseLeave;

				popup.Closed += (o, args) =>
				{
					((Popup) o).MouseLeave -= OnComboListMouseLeave;
				};
			}
		}

		/// <summary>
		/// Stops any running timer first, so an earlier countdown cannot close the combo.
		/// </summary>
		private void StartComboCloseTimer(TimeSpan time)
		{
			//stop existing timer
			if (comboTimer != null && comboTimer.IsEnabled)
				comboTimer.Stop();

			//start new timer
			comboTimer = new DispatcherTimer();
			comboTimer.Interval = time;
			comboTimer.Start();
			comboTimer.Tick += (s, a) =>
			{
				// Stops the timer inside its own tick, so the combo is closed once rather than on
				// every interval.
				comboTimer.Stop();
				CloseActiveCombo();
			};
		}

		private void CloseActiveCombo()
		{
			// Null until a drop-down has been opened at least once.
			if (activeCombo != null)
				activeCombo.IsDropDownOpen = false;
		}
	}
}
