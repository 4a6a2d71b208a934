/*
 * Modeless window that places a given user control in its preview area and resizes to match the
 * preview's expanded or collapsed state. The constructor applies the collapsed layout first.
 */
using System.Windows;
using System.Windows.Controls;
#pragma warning disable CA1416

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for DeviceConnectionWindow.xaml
    /// </summary>
    public partial class DeviceConnectionWindow : Welvidor.WPFAPI.Views.Utils.ModelessWindowBase, Interfaces.IRevUserControlHost
    {
		static readonly double CollpasedMinWidth = 350;
		static readonly double ExpandedMinWidth = 650;
		public DeviceConnectionWindow()
        {
            InitializeComponent();
			SetExpanded(false);
		}

		public void SetUserControl(UserControl userControl)
		{
			this.previewUC.PreviewControl = userControl;
		}

		private void OnPreviewExpanded(object sender, RoutedEventArgs e)
		{
			SetExpanded(true);
		}

		private void OnPreviewCollapsed(object sender, RoutedEventArgs e)
		{
			SetExpanded(false);
		}

		/// <summary>
		/// Collapsed sets both width limits to 350, which locks the width, and the NaN width defers
		/// to those limits. Expanded starts at 650 with no upper bound.
		/// </summary>
		private void SetExpanded(bool expanded)
		{
			this.MinWidth = expanded ? ExpandedMinWidth : CollpasedMinWidth;
			this.MaxWidth = expanded ? double.MaxValue : CollpasedMinWidth;
			this.Width = expanded ? ExpandedMinWidth : double.NaN;
		}
	}
}
