/*
 * Code-behind for a dialog where double-clicking the element list acts as a press of OK.
 */
using System.Windows;
using System.Windows.Input;
using Welvidor.WPFAPI.Views.Utils;


namespace Welvidor.BelviLix.GUI.Views
{
	public partial class ElementListWindow : WindowBase
	{
		public ElementListWindow()
		{
			InitializeComponent();
		}

		private void ObjectSelectionListUC_MouseDoubleClick( object sender, MouseButtonEventArgs e )
		{
			// Raises the OK Click handlers only while OK is enabled.
			if (buttonOK.IsEnabled)
			{
				buttonOK.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
			}
		}
	}
}
