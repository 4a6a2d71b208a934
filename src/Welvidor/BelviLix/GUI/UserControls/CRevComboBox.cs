using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// A ComboBox that can open on hover and can use its own template for the selection box.
	/// </summary>
	internal class CRevComboBox : ComboBox
	{
		public bool OpenOnHover
		{
			get { return (bool) GetValue(OpenOnHoverProperty); }
			set { SetValue(OpenOnHoverProperty, value); }
		}

		/// <summary>
		/// SelectionBoxTemplate Dependency Property
		/// </summary>
		public static readonly DependencyProperty SelectionBoxTemplateProperty =
			DependencyProperty.Register("SelectionBoxTemplate", typeof(DataTemplate), typeof(CRevComboBox),
				new FrameworkPropertyMetadata((DataTemplate)null, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
					OnSelectionBoxTemplateChanged));

		/// <summary>
		/// Gets or sets the SelectionBoxTemplate property.
		/// </summary>
		public DataTemplate SelectionBoxTemplate
		{
			get { return (DataTemplate) GetValue(SelectionBoxTemplateProperty); }
			set { SetValue(SelectionBoxTemplateProperty, value); }
		}

		private ContentPresenter selectionBoxHost;

		/// <summary>
		/// The first ContentPresenter in the visual tree is taken as the selection box. The
		/// template exists only after it is applied, so the host is looked up here.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Get the selection box ContentPresenter into private variable when ComboBox Template has been loaded
			selectionBoxHost = StaticDialogUtils.FindVisualChild<ContentPresenter>(this);

			// If SelectionBox is not empty, modify it's Content DataTemplate
			if (selectionBoxHost != null && this.SelectionBoxTemplate != null)
			{
				selectionBoxHost.ContentTemplate = this.SelectionBoxTemplate;
			}
		}

		/// <summary>
		/// When hover mode is on, entering the control opens the list.
		/// </summary>
		protected override void OnMouseEnter(MouseEventArgs e)
		{
			if (OpenOnHover)
				IsDropDownOpen = true;

			base.OnMouseEnter(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (OpenOnHover)
			{
				Popup popup = (Popup) Template.FindName("PART_Popup", this);

				if(popup == null)
					return;

				// Closes the list once the pointer is over the combo body itself rather than the
				// popup, so moving off the list toward the box dismisses it.
				if (IsDropDownOpen && !popup.IsMouseOver &&
				    IsMouseDirectlyOver)
				{
					IsDropDownOpen = false;
				}
			}

			base.OnMouseMove(e);
		}

		/// <summary>
		/// While the list is open in hover mode, a click outside the popup is marked handled, so it
		/// does not toggle or reach the combo.
		/// </summary>
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			if (OpenOnHover && IsDropDownOpen)
			{
				Popup popup = (Popup) Template.FindName("PART_Popup", this);

				// Click outside the open popup is swallowed
				if (popup != null && popup.IsMouseOver == false)
				{
					e.Handled = true;
					return;
				}
			}

			base.OnPreviewMouseLeftButtonDown(e);
		}

		/// <summary>
		/// Before the template is applied there is no host, and the value is picked up later in
		/// OnApplyTemplate. A null value restores SelectionBoxItemTemplate.
		/// </summary>
		private static void OnSelectionBoxTemplateChanged(
			DependencyObject s, DependencyPropertyChangedEventArgs e)
		{

			// Try to cast incoming DependencyObject to CRevComboBox

			CRevComboBox crevCombo = s as CRevComboBox;

			// If the template has not been applied yet, finish
			if (crevCombo.selectionBoxHost == null)
				return;

			// If NewValue is not empty
			if (e.NewValue != null)
			{
				crevCombo.selectionBoxHost.ContentTemplate = e.NewValue as DataTemplate;
			}
			else // Return default template
			{
				crevCombo.selectionBoxHost.ContentTemplate = crevCombo.SelectionBoxItemTemplate;
			}
		}

		/// <summary>
		/// Defaults to false, so the control acts as a normal ComboBox unless hover is enabled.
		/// </summary>
		public static readonly DependencyProperty OpenOnHoverProperty =
			DependencyProperty.Register("OpenOnHover", typeof (bool), typeof (CRevComboBox), new PropertyMetadata(false));
	}
}
