#nullable disable
using System.Windows;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.Views.Windows
{
    /// <summary>
    /// The panels and parameters import window
    /// </summary>
    public partial class ElectricalImport : Welvidor.WPFAPI.Views.Utils.WindowBase
    {
        public ElectricalImport()
        {
            // InitializeComponent binds the OK button's Click to OnOkButton_Click, so that name
            // must stay.
            InitializeComponent();
        }
    }
}
