/*
 * Dialog around an input control that focuses its text box on load and closes on Escape (result
 * false) or Return (result true).
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
#pragma warning disable CA1416

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for InputWidgetWindow.xaml
	/// </summary>
	public partial class InputWidgetWindow : Window
	{
		bool isSelectAllText = true;
		public InputWidgetWindow(bool isSelectAll)
		{
			InitializeComponent();
			this.isSelectAllText = isSelectAll;
			// Focus waits for Loaded so the text box is in the tree. The constructor flag then
			// picks either select-all or a caret at the end of the text.
			this.Loaded += delegate
			{
				Keyboard.Focus((IInputElement)this.InputUserControl.textBox);
				if (this.isSelectAllText)
					this.InputUserControl.textBox.SelectAll();
				else
					this.InputUserControl.textBox.SelectionStart = this.InputUserControl.textBox.Text.Length;
			};
			this.KeyDown += new KeyEventHandler(this.KeyDownHandler);
		}

		private void KeyDownHandler(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				this.DialogResult = false;
				this.Close();
			}
			if (e.Key != Key.Return)
				return;
			this.DialogResult = true;
			this.Close();
		}
	}
}
