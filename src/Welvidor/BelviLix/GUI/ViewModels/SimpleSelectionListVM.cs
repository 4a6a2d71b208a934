using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Data;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.ViewModels // SimpleSelectionListVM
{
	/// <summary>
	/// ViewModel for <see cref="SimpleSelectionListWND"/>
	/// </summary>
	public class SimpleSelectionListVM : WindowVM
	{
		#region public

		/// <summary> Constructor </summary>
		/// <param name="items"> Items for ListBox </param>
		/// <param name="windowTitle"> Window title </param>
		/// <param name="windowGroupBoxText"> GroupBox text </param>
		public SimpleSelectionListVM(List<SimpleItemVM> items, string windowTitle, string windowGroupBoxText)
		{
			Items = new ListCollectionView(items);
			Title = windowTitle;
			GroupBoxText = windowGroupBoxText;
			// SelectedItem is filled only when OK is pressed; until then it stays null even while
			// the list has a current item.
			SelectedItem = null;
			OkButtonClickedCmd = new RelayCommand(OkClicked, CanOkClickedExecute);
		}

		/// <summary> ListBox itmes list </summary>
		public ListCollectionView Items { get; private set; }

		/// <summary> RelayCommand for OnClick event from OK button </summary>
		public RelayCommand OkButtonClickedCmd { get; private set; }

		/// <summary> Selected item after click on OK button </summary>
		public SimpleItemVM SelectedItem { get; private set; }

		/// <summary> Window title </summary>
		public string Title
		{
			get => PropertyValue(() => Title);
			set => SetPropertyValue(() => Title, value);
		}

		/// <summary> GroupBox text </summary>
		public string GroupBoxText
		{
			get => PropertyValue(() => GroupBoxText);
			set => SetPropertyValue(() => GroupBoxText, value);
		}

		/// <summary> Check if is any item selected </summary>
		/// <param name="obj"> unused </param>
		/// <returns> if selected value is not null than true </returns>
		private bool CanOkClickedExecute(object obj)
		{
			// OK needs a current item in the view; an empty list keeps the command disabled.
			if (Items != null && Items.CurrentItem != null)
				return true;
			return false;
		}

		/// <summary> OK click event reaction </summary>
		/// <param name="obj"> unused </param>
		private void OkClicked(object obj)
		{
			if (Items != null)
				SelectedItem = (SimpleItemVM)Items.CurrentItem;
		}
		#endregion
	}
}
