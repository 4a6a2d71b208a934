/*
 * Keeps two checkbox options mutually exclusive: checking either one unchecks the other, but the
 * floors box clears DevicesPerLine only while that box is enabled.
 */
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class ELVSystemDiagramWindow : WindowBase
	{
		public ELVSystemDiagramWindow()
		{
			InitializeComponent();
		}

		private void DevicesPerLineCheckBox_Click(object sender, RoutedEventArgs e)
		{
			// GetValueOrDefault treats an indeterminate state as unchecked.
			if (DevicesPerLine.IsChecked.GetValueOrDefault())
				SeparateSBsdifferentfloors.IsChecked = false;
		}

		private void SeparateFloorsCheckBox_Click(object sender, RoutedEventArgs e)
		{
			if (DevicesPerLine.IsEnabled)
			{
				if (SeparateSBsdifferentfloors.IsChecked.GetValueOrDefault())
					DevicesPerLine.IsChecked = false;
			}
		}
	}
}
