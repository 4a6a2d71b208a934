using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Yes / yes to all / no / no to all question (YesNoAllMsgBoxUC).
    /// </summary>
    public class CRevYesNoAllDlgVM : ModalDlgVM
    {
    }
}
