/*
 * Backs a window that lists running-index items through three notifying properties: a tree
 * (riTree), a multi-select list view (riList) and a filter model (filter). Text typed into
 * FilterCondition is forwarded to filter.filterText and then riList is refreshed, and
 * onFiltersChanged performs the same refresh when the filter list reports a change. Sort installs
 * a new comparer on riList. The show-element, apply and remove commands are enabled or disabled
 * from the current selection in riList. The private execute and can-execute methods take an Object
 * parameter that none of them read.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.RunningIndex;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Versioning;

namespace Welvidor.BelviLix.ViewModels
{
	public partial class CRevManageRIVM : WindowVM, IRevSortable, IFilterableVM<String>
	{
        public virtual CRevRITreeVM riTree { get => PropertyValue<CRevRITreeVM>("riTree"); set => SetPropertyValue<CRevRITreeVM>("riTree", value); }
		public virtual CRevMultiSelListCollectionView<CRevRIItemVM> riList { get => PropertyValue<CRevMultiSelListCollectionView<CRevRIItemVM>>("riList"); 
			set => SetPropertyValue<CRevMultiSelListCollectionView<CRevRIItemVM>>("riList", value); }
		public virtual Boolean editEnabled { get => PropertyValue<Boolean>("editEnabled"); set => SetPropertyValue<Boolean>("editEnabled", value); }
		public virtual CRevRIListFilterVM filter { get => PropertyValue<CRevRIListFilterVM>("filter"); set => SetPropertyValue<CRevRIListFilterVM>("filter", value); }
		/// <summary>
		/// Every assignment, including one that repeats the current value, stores the flag and then
		/// calls updateRIEditFields(true).
		/// </summary>
		public Boolean removeGaps { get => PropertyValue<Boolean>("removeGaps"); 
			set { SetPropertyValue<Boolean>("removeGaps", value); updateRIEditFields(true); } }

		public RelayCommand applyCommand { get; set; }
		public RelayCommand removeIndexesCommand { get; set; }
		public RelayCommand showElementCommand { get; set; }
		public RelayCommand checkAllFilterItemsCommand { get; set; }
		public RelayCommand checkNoneFilterItemsCommand { get; set; }

		/// <summary>
		/// With no filter object, the getter returns an empty string and the setter discards the
		/// value, but riList is still refreshed.
		/// </summary>
		public virtual String FilterCondition
		{
			get => filter is null ? String.Empty : filter.filterText;
			set
			{
				if (!(filter is null))
					filter.filterText = value;
				refreshRIList();
			}
		}

		public virtual CRevModalReportVM reportDlg { get => PropertyValue<CRevModalReportVM>("reportDlg"); set => SetPropertyValue<CRevModalReportVM>("reportDlg", value); }

		public Action<object> showElementFunc { get; set; } = null;
		private ElementCache m_emptyElements;
		private CIndexSet m_currentSelectionSet;
		private int m_emptySelection;
		private bool m_allowFilterUpdate;

		/// <summary>
		/// The previous comparer is replaced rather than combined, so sorting is by one column at a
		/// time; without a riList the call does nothing.
		/// </summary>
		public virtual void Sort(String sortBy, ListSortDirection direction)
		{
			if (riList != null)
				riList.CustomSort = new CRevRIItemComparer(sortBy, direction);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Ignores its argument and takes the same path as showElementCommand, including the
		/// single-selection requirement.
		/// </summary>
		public void showCurrentElement(Object param) => showElementCmdExecute(null);

		/// <summary>
		/// Enabled only while the window is in use, OnValidate returns no message for startIndex or
		/// endIndex, and at least one row is selected.
		/// </summary>
		private bool canApplyCmdExecute(Object param)
		{
			if (!InUse)
				return false;
			if (!String.IsNullOrEmpty(OnValidate("startIndex")))
			{
				GC.KeepAlive(this);
				return false;
			}
			if (!String.IsNullOrEmpty(OnValidate("endIndex")))
			{
				GC.KeepAlive(this);
				return false;
			}
			return editOperationsAllowed();
		}

		/// <summary>
		/// Enabled when at least one selected row is a real index, meaning neither a gap nor an
		/// empty entry; the scan stops at the first such row.
		/// </summary>
		private bool canRemoveIndexesCmdExecute(Object param)
		{
			if (riList is null)
				return false;
			Boolean result = false;
			foreach (CRevRIItemVM item in riList.SelectedItems)
			{
				if ((item != null) && (!(item.isGap)) && (!(item.isEmpty)))
				{
					result = true;
					break;
				}
			}
			GC.KeepAlive(this);
			return result;
		}
		
		/// <summary>
		/// Acts only when exactly one row is selected, so selecting two rows does nothing; it
		/// passes the wrapped element.element to showElementFunc rather than the item itself.
		/// </summary>
		private void showElementCmdExecute(Object param)
		{
			if (riList is null)
				return;
			IList<CRevRIItemVM> selectedItems = riList.SelectedItems;
			if ((selectedItems == null) || (selectedItems.Count != 1))
			{
				GC.KeepAlive(this);
				return;
			}
			CRevRIItemVM item = selectedItems.FirstOrDefault<CRevRIItemVM>();
			if (item == null)
			{
				GC.KeepAlive(this);
				return;
			}
			CRevDetailedElement element = item.element;
			if (element is null)
			{
				GC.KeepAlive(this);
				return;
			}
			if (showElementFunc != null)
				showElementFunc(element.element);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Applies the same checks as showElementCmdExecute in the same order, so the command is
		/// enabled exactly when executing it would reach showElementFunc.
		/// </summary>
		private Boolean canShowElementCmdExecute(Object param)
		{
			if (showElementFunc == null)
			{
				GC.KeepAlive(this);
				return false;
			}
			if (riList is null)
				return false;
			IList<CRevRIItemVM> selectedItems = riList.SelectedItems;
			if ((selectedItems == null) || (selectedItems.Count != 1))
			{
				GC.KeepAlive(this);
				return false;
			}
			CRevRIItemVM item = selectedItems.FirstOrDefault<CRevRIItemVM>();
			if (item == null)
			{
				GC.KeepAlive(this);
				return false;
			}
			if (item.element == null)
			{
				GC.KeepAlive(this);
				return false;
			}
			return true;
		}
		
		private void checkAllCmdExecute(Object param)
		{
			setFilterItemsActiveState(true);
		}
		
		/// <summary>
		/// Check-all and check-none need at least one visible filter entry, so an empty or fully
		/// hidden filter list disables both commands.
		/// </summary>
		private bool canCheckFiltersCmdExecute(Object param)
		{
			bool result = filter != null && filter.filterList != null && filter.filterList.VisibleItems != null && filter.filterList.VisibleItems.Count > 0;
			GC.KeepAlive(this);
			return result;
		}

		private	void checkNoneCmdExecute(Object param)
		{
			setFilterItemsActiveState(false);
		}

		/// <summary>
		/// Changes only the visible entries, so hidden ones keep their state. suppressChanges is
		/// raised for the loop and refresh runs once after it is cleared. Expects filter and
		/// filterList to be set, as canCheckFiltersCmdExecute requires.
		/// </summary>
		private void setFilterItemsActiveState(Boolean state)
		{
			filter.filterList.suppressChanges = true;
			foreach (SimpleItemVM itemVM in filter.filterList.VisibleItems)
			{
				itemVM.IsActive = state;
			}
			filter.filterList.suppressChanges = false;
			filter.filterList.refresh();
			GC.KeepAlive(this);
		}

		private Boolean editOperationsAllowed()
		{
			bool result = riList != null && riList.SelectedItems.Count > 0;
			GC.KeepAlive(this);
			return result;
		}

		private void refreshRIList()
		{
			if (riList != null)
				riList.Refresh();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Has the Action&lt;long&gt; shape that CRevRIListFilterVM.filterChangedAction accepts;
		/// the number passed in is ignored.
		/// </summary>
		private void onFiltersChanged(Int64 dmy)
		{
			refreshRIList();
		}
	}
}
