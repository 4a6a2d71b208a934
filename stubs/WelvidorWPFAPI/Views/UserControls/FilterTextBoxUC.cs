// Replaces Welvidor.WPFAPI's FilterTextBoxUC (maker's WPF library): a text box whose text is a filter condition, announced
// when it changes and handed to a data context that is an IFilterableVM<string>.
using System;
using System.Windows.Controls;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.WPFAPI.Views.UserControls
{
    public partial class FilterTextBoxUC : UserControl
    {
        private readonly TextBox m_textBox = new TextBox();

        public FilterTextBoxUC()
        {
            m_textBox.TextChanged += (s, e) =>
            {
                if (DataContext is IFilterableVM<string> filterable && filterable.FilterCondition != m_textBox.Text)
                    filterable.FilterCondition = m_textBox.Text;
                FilterConditionChanged?.Invoke(this, EventArgs.Empty);
            };
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is IFilterableVM<string> filterable)
                    SetText(filterable.FilterCondition);
            };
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
