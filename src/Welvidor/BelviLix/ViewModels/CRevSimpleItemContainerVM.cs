using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Holds a list of items whose selection is kept when the list is built again.
	/// </summary>
	public class CRevSimpleItemContainerVM : VMBase
	{
		public CRevSimpleItemContainerVM(List<SimpleItemVM> items)
		{
			Items = items;
		}

		public List<SimpleItemVM> Items
		{
			get { return PropertyValue<List<SimpleItemVM>>("Items"); }
			private set { SetPropertyValue<List<SimpleItemVM>>("Items", value); }
		}

		/// <summary>
		/// Takes the new items; an item already held (same id and text) keeps its selection.
		/// </summary>
		public void CombineSelections(List<SimpleItemVM> items)
		{
			foreach (SimpleItemVM item in items)
			{
				SimpleItemVM held = Items.FirstOrDefault(old => old.Id == item.Id && old.Text1 == item.Text1);
				if (held != null)
				{
					item.IsSelected = held.IsSelected;
				}
			}
			Items = items;
		}
	}
}
