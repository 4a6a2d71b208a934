/*
 * View selector that hosts a preview control in its contentCtrlPreview area. PreviewControl reads
 * and writes that content directly.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for ViewSelectorUC.xaml
/// </summary>
public partial class ViewSelectorUC : UserControl
{
	public UserControl PreviewControl
	{
		// Returns null when the hosted content is not a UserControl.
		get { return this.contentCtrlPreview.Content as UserControl; }
		set
		{
			this.contentCtrlPreview.Content = value;
		}
	}

	public ViewSelectorUC()
	{
		InitializeComponent();
	}
}
