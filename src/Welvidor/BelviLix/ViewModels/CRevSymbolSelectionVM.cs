using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// One symbol row of a symbol selection window: its header, the label and value of its text
    /// field (the symbol's family file name), its preview, and the button that picks the symbol,
    /// whose command parameter is the row's id.
    /// </summary>
    public class CRevSymbolSelectionVM : VMBase
    {
        public CRevSymbolSelectionVM(int id, string header, string textFieldLabel)
        {
            Id = id;
            Header = header;
            TextFieldLabel = textFieldLabel;
            EnableTextField = true;
        }

        public int Id { get; }

        public string Header { get; }

        public string TextFieldLabel { get; }

        public bool EnableTextField
        {
            get { return PropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public string TextFieldValue
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public System.Drawing.Image PreviewImage
        {
            get { return PropertyValue<System.Drawing.Image>(); }
            set { SetPropertyValue(value); }
        }

        public RelayCommand ButtonCommand { get; set; }
    }
}
