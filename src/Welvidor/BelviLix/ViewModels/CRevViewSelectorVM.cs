using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// View model of the preview's view selector: the id of the chosen view, raising ViewChanged
	/// when another is chosen.
	/// </summary>
	public class CRevViewSelectorVM : VMBase
	{
		public event EventHandler ViewChanged;

		/// <summary>
		/// The views to choose from: name in Text1, element id in Id.
		/// </summary>
		public virtual System.Collections.Generic.List<SimpleItemVM> Views
		{
			get { return PropertyValue<System.Collections.Generic.List<SimpleItemVM>>("Views"); }
			set { SetPropertyValue<System.Collections.Generic.List<SimpleItemVM>>("Views", value); }
		}

		public virtual long SelectedViewId
		{
			get { return PropertyValue<long>("SelectedViewId"); }
			set
			{
				if (SelectedViewId == value)
					return;
				SetPropertyValue<long>("SelectedViewId", value);
				ViewChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
