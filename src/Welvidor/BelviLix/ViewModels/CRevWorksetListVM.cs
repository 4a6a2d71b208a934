using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// The worksets to draw into: one item each (name, owner in brackets), the current user, and
	/// the chosen workset's id.
	/// </summary>
	public class CRevWorksetListVM : VMBase
	{
		public CRevWorksetListVM(List<SimpleItemVM> items, string userName)
		{
			Items = items;
			UserName = userName;
		}

		public List<SimpleItemVM> Items { get; private set; }

		public string UserName { get; private set; }

		/// <summary>
		/// An item for a workset; a workset that is not open cannot be chosen.
		/// </summary>
		public static SimpleItemVM CreateWorksetItem(string name, string owner, long id, bool isOpen)
		{
			string text = string.IsNullOrEmpty(owner) ? name : string.Format("{0} ({1})", name, owner);
			SimpleItemVM item = new SimpleItemVM(text, owner, id);
			item.IsEnabled = isOpen;
			return item;
		}

		public virtual long SelectedWsId
		{
			get { return PropertyValue<long>("SelectedWsId"); }
			set
			{
				SetPropertyValue<long>("SelectedWsId", value);
				foreach (SimpleItemVM item in Items)
				{
					item.IsSelected = item.Id == value;
				}
			}
		}
	}
}
