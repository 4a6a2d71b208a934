// Replaces Welvidor.WPFAPI's ModelessWindowBase (maker's WPF library): a WindowBase shown beside Revit with Show; OK and Cancel
// go to the owner's OkAction and CancelAction when it gives them, and ModelessDialogResult tells how the window finished.
using System;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.WPFAPI.Views.Utils
{
    public partial class ModelessWindowBase : WindowBase
    {
        public bool ModelessDialogResult { get; set; }

        public Action<object> OkAction { get; set; }

        public Action<object> CancelAction { get; set; }

        protected override void OkClicked()
        {
            if (OkAction == null)
            {
                base.OkClicked();
                return;
            }
            if (DataContext is IConfirmOnExitVM confirm && !confirm.ConfirmOnOK())
                return;
            ModelessDialogResult = true;
            OkAction(this);
        }

        protected override void CancelClicked()
        {
            if (CancelAction == null)
            {
                base.CancelClicked();
                return;
            }
            if (DataContext is IConfirmOnExitVM confirm && !confirm.ConfirmOnCancel())
                return;
            ModelessDialogResult = false;
            CancelAction(this);
        }
    }
}
