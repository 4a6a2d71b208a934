using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Modal dialog listing texts with a check box each; SelectedItems gives the checked texts.
	/// </summary>
	public class CRevItemCheckDlgVM : ModalDlgVM
	{
		public CRevItemCheckDlgVM(string title, List<string> items)
		{
			Title = title;
			Items = items.Select(text => new SimpleItemVM { Text1 = text }).ToList();
		}

		public virtual string Title
		{
			get { return PropertyValue<string>("Title"); }
			set { SetPropertyValue<string>("Title", value); }
		}
		public virtual List<SimpleItemVM> Items
		{
			get { return PropertyValue<List<SimpleItemVM>>("Items"); }
			set { SetPropertyValue<List<SimpleItemVM>>("Items", value); }
		}

		public List<string> SelectedItems
		{
			get { return Items.Where(item => item.IsSelected).Select(item => item.Text1).ToList(); }
		}
	}
}
