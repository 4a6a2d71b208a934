using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Modal confirmation with yes, no, yes to all and no to all.
	/// </summary>
	public class CRevYesNoAllDlgVM : ModalDlgVM
	{
	}
}
