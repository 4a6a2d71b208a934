/*
 * Input control that, once loaded, gives keyboard focus to its value text box and selects all its
 * text, so typing replaces the current value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for SingleValueInputUC.xaml
/// </summary>
public partial class SingleValueInputUC : UserControl
{
	public SingleValueInputUC()
	{
		InitializeComponent();
		Loaded += (a, b) =>
				  {
					  Keyboard.Focus(TextBoxValue);
					  TextBoxValue.SelectAll();
				  };
	}
}
