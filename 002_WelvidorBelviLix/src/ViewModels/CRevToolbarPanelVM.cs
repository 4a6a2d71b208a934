using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// One panel of a tool bar: its template name picks the view, and its buttons report their id
	/// through ButtonClicked (and ask IsButtonEnabled whether they may run).
	/// </summary>
	public abstract class CRevToolbarPanelVM : VMBase
	{
		public Action<int> ButtonClicked { get; set; }

		public Func<int, bool> IsButtonEnabled { get; set; }

		public abstract string OptionTemplateName();
	}
}
