using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Modal dialog asking for one number.
	/// </summary>
	public class CRevNumberInputDlgVM : ModalDlgVM
	{
	}
}
