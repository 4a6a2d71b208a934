using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Modal dialog asking for one text value.
	/// </summary>
	public class CRevStringInputDlgVM : ModalDlgVM
	{
	}
}
