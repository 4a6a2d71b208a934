// Replaces Welvidor.WPFAPI's FilterTextBoxUC (maker's WPF library): a text box whose text is a filter condition, announced when it changes.
using System;
using System.Windows.Controls;

namespace Welvidor.WPFAPI.Views.UserControls
{
    public partial class FilterTextBoxUC : UserControl
    {
        private readonly TextBox m_textBox = new TextBox();

        public FilterTextBoxUC()
        {
            m_textBox.TextChanged += (s, e) => FilterConditionChanged?.Invoke(this, EventArgs.Empty);
            Content = m_textBox;
        }

        public event EventHandler FilterConditionChanged;

        public string FilterCondition => m_textBox.Text;

        public void SetText(string text)
        {
            m_textBox.Text = text ?? string.Empty;
        }
    }
}
