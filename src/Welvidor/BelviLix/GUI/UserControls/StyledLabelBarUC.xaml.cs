/*
 * Label bar whose LabelText dependency property is copied into the treeTopic text element on every
 * change, so both bindings and direct sets update the shown text.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for StyledLabelBarUC.xaml
/// </summary>
public partial class StyledLabelBarUC : UserControl
{
	public string LabelText
	{
		get { return (string)GetValue(LabelTextProperty); }
		set { SetValue(LabelTextProperty, value); }
	}

	public static readonly DependencyProperty LabelTextProperty =
		DependencyProperty.Register(
			"LabelText",
			typeof(string),
			typeof(StyledLabelBarUC),
			new PropertyMetadata(null, OnLabelTextChanged));

	/// <summary>
	/// The null default raises no change callback, so treeTopic keeps its XAML text until a value
	/// is first set.
	/// </summary>
	private static void OnLabelTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		var control = d as StyledLabelBarUC;

		// A null value, including a reset to null, clears the text instead of calling ToString on
		// null.
		if (e.NewValue == null)
		{
			control.treeTopic.Text = string.Empty;
		}
		else
		{
			control.treeTopic.Text = e.NewValue.ToString();
		}
	}

	public StyledLabelBarUC()
	{
		InitializeComponent();
	}
}
