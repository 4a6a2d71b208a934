/*
 * Attached behavior that scrolls a data grid row into view when it becomes selected. Setting the
 * bool to true on a DataGridRow subscribes its Selected event, and setting it to false
 * unsubscribes it. On any other element the value is stored but has no effect. The selection
 * handler acts only for events raised by the row itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.Plugins.Features1.UI.Views.Behavior
{
	public class BringIntoViewBehavior
	{
		public static readonly DependencyProperty IsBroughtIntoViewWhenSelectedProperty =
			DependencyProperty.RegisterAttached("IsBroughtIntoViewWhenSelected", typeof(bool),
			typeof(BringIntoViewBehavior), new UIPropertyMetadata(false, OnIsBroughtIntoViewWhenSelectedChanged));

		public static bool GetIsBroughtIntoViewWhenSelected(FrameworkElement item)
		{
			return (bool)item.GetValue(IsBroughtIntoViewWhenSelectedProperty);
		}

		public static void SetIsBroughtIntoViewWhenSelected(FrameworkElement item, bool value)
		{
			item.SetValue(IsBroughtIntoViewWhenSelectedProperty, value);
		}

		private static void OnIsBroughtIntoViewWhenSelectedChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
		{
			if (!(depObj is FrameworkElement item))
				return;

			if (!(e.NewValue is bool))
				return;

			// The as-cast yields null for anything but a DataGridRow, so only rows get the handler
			// attached.
			var treeViewItem = depObj as DataGridRow;

			if (treeViewItem != null) {
				if ((bool)e.NewValue)
					treeViewItem.Selected += OnItemSelected;
				else
					treeViewItem.Selected -= OnItemSelected;
			}
		}

		private static void OnItemSelected(object sender, RoutedEventArgs e)
		{
			//when row selected, so selecting different row deselect the previous one
			if(sender != e.OriginalSource)
			{
				return;
			}

			var fe = e.OriginalSource as FrameworkElement;
			if (fe != null)
				fe.BringIntoView();
		}
	}
}
