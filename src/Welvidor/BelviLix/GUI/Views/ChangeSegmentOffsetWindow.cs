/*
 * Modeless window that shows a supplied user control in a preview area and changes its own width
 * as that preview expands or collapses. It starts collapsed, and both preview event handlers go
 * through SetExpanded.
 */
using System.Windows;
using System.Windows.Controls;
#pragma warning disable CA1416 

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for ChangeSegmentOffsetWindow.xaml
    /// </summary>
    public partial class ChangeSegmentOffsetWindow : Welvidor.WPFAPI.Views.Utils.ModelessWindowBase, Interfaces.IRevUserControlHost
    {
		static readonly double CollpasedMinWidth = 340;
		static readonly double ExpandedMinWidth = 605;
		public ChangeSegmentOffsetWindow()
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
		/// When collapsed, MinWidth and MaxWidth are both 340, so the width is fixed. When
		/// expanded, the window opens at 605 and can grow without limit.
		/// </summary>
		private void SetExpanded(bool expanded)
		{
			this.MinWidth = expanded ? ExpandedMinWidth : CollpasedMinWidth;
			this.MaxWidth = expanded ? double.MaxValue : CollpasedMinWidth;
			this.Width = expanded ? ExpandedMinWidth : double.NaN;
		}
	}
}
