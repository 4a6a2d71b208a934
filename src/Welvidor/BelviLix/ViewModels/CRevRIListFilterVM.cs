/*
 * Holds the filter state for the running-index list. This is a free-text filter plus four category
 * filters (level, space, system, system type), each with its own enable switch, and two switches
 * for showing gaps and empty entries. The implicit conversion to Predicate<object> lets an
 * instance act as a row filter, calling test for each row. setFilters builds the checkable entry
 * list from four lists of values. Any property change recomputes which entries are visible and
 * then calls the registered Action<long> with 0 so the owner can refresh.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevRIListFilterVM : VMBase, IFilterableVM<String>
	{
		/// <summary>
		/// Kept so that a filterList created later by setFilters receives the same callback.
		/// </summary>
		private Action<long> m_filterAction = null;
		
		public virtual String filterText { get => PropertyValue<String>("filterText"); set => SetPropertyValue<String>("filterText", value); }
		public virtual String FilterCondition { get => PropertyValue<String>("FilterCondition"); set { SetPropertyValue<String>("FilterCondition",value); refreshFilterList(); } }
		public virtual CRevFilterListVM filterList { get => PropertyValue<CRevFilterListVM>("filterList"); set => SetPropertyValue<CRevFilterListVM>("filterList", value); }
		public virtual Boolean levelFilterEnabled { get => PropertyValue<Boolean>("levelFilterEnabled"); set => SetPropertyValue<Boolean>("levelFilterEnabled",value); }
		public virtual Boolean systemFilterEnabled { get => PropertyValue<Boolean>("systemFilterEnabled"); set => SetPropertyValue<Boolean>("systemFilterEnabled",value); }
		public virtual Boolean systemTypeFilterEnabled { get => PropertyValue<Boolean>("systemTypeFilterEnabled"); set => SetPropertyValue<Boolean>("systemTypeFilterEnabled",value); }
		public virtual Boolean spaceFilterEnabled { get => PropertyValue<Boolean>("spaceFilterEnabled"); set => SetPropertyValue<Boolean>("spaceFilterEnabled",value); }
		public virtual Boolean showGapEnabled { get => PropertyValue<Boolean>("showGapEnabled"); set => SetPropertyValue<Boolean>("showGapEnabled", value); }
		public virtual Boolean showEmptyEnabled { get => PropertyValue<Boolean>("showEmptyEnabled"); set => SetPropertyValue<Boolean>("showEmptyEnabled", value); }

		/// <summary>
		/// Write-only: hands the callback to the current filterList at once and remembers it for
		/// lists built later.
		/// </summary>
		public Action<long> filterChangedAction
		{
			set
			{
				m_filterAction = value;
				if (filterList != null)
					filterList.actionChangedFilter = m_filterAction;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// filterText starts empty, so test skips text matching until something is typed. The
		/// instance listens to its own PropertyChanged.
		/// </summary>
		public CRevRIListFilterVM() : base()
		{
			this.filterText = string.Empty;
			PropertyChanged += OnPropertyChanged;
		}

		public static implicit operator Predicate<object>(CRevRIListFilterVM filter) => new Predicate<object>(filter.test);

		/// <summary>
		/// A null row reaches test and is rejected; an object of any other type fails the cast.
		/// </summary>
		private Boolean test(object item) => test((CRevRIItemVM)item);
		
		/// <summary>
		/// Rules run in this order: null rows are rejected, then empty rows unless shown, then
		/// gaps. After that come the category filters and finally the text filter.
		/// </summary>
		public Boolean test(CRevRIItemVM item)
		{
			if (item == null)
				return false;
			if ((item.isEmpty) && (!showEmptyEnabled))
				return false;

			// A gap is shown only if gaps are enabled and its related item passes the whole test.
			if (item.isGap)
			{
				if (!showGapEnabled)
					return false;
				CRevRIGapVM gap = (CRevRIGapVM)item;
				bool result = test(gap.relatedItem);
				GC.KeepAlive(this);
				return result;
			}

			// Each enabled category that has entries in the list starts as false and passes if any
			// active entry equals the row's value. A category with no entries stays null and
			// imposes nothing. For example, with entries L1 checked and L2 unchecked, a row on L2
			// fails.
			if ((levelFilterEnabled || systemFilterEnabled || systemTypeFilterEnabled || spaceFilterEnabled))
			{
				Boolean? levelAccepted = null;
				Boolean? spaceAccepted = null;
				Boolean? systemAccepted = null;
				Boolean? systemTypeAccepted = null;

				Level level = null;
				Space space = null;

				// All entries are scanned, including hidden ones; the enable switches decide which
				// categories count.
				foreach (SimpleItemVM itemVM in filterList.Items)
				{
					if (itemVM == null)
						continue;

					if ((levelFilterEnabled) && (itemVM.Role == (int)CRevFilterListVM.FilterType.Level))
					{
						if (!levelAccepted.HasValue)
							levelAccepted = false;
						if (!itemVM.IsActive)
							continue;
						// The level is read once per row. A row without a level compares as an
						// empty string.
						if (level == null)
							level = item.element.level;
						string levelName = level == null ? string.Empty : level.Name;
						String filterValue = levelName;
						levelAccepted = (levelAccepted.Value || String.Equals(filterValue, itemVM.Text2));
					}
					else if ((spaceFilterEnabled) && (itemVM.Role == (int)CRevFilterListVM.FilterType.Space))
					{
						if (!spaceAccepted.HasValue)
							spaceAccepted = false;
						if (!itemVM.IsActive)
							continue;
						// The space is taken only from a family instance; other rows compare as an
						// empty string.
						if (space == null && item.element.famInstance != null)
							space = item.element.famInstance.Space;
						string spaceName = space == null ? string.Empty : space.Name;
						String filterValue = spaceName;
						spaceAccepted = (spaceAccepted.Value || String.Equals(filterValue, itemVM.Text2));
					}
					else if ((systemFilterEnabled) && (itemVM.Role == (int)CRevFilterListVM.FilterType.System))
					{
						if (!systemAccepted.HasValue)
							systemAccepted = false;
						if (!itemVM.IsActive)
							continue;
						String filterValue = item.system;
						systemAccepted = (systemAccepted.Value || String.Equals(filterValue, itemVM.Text2));
					}
					else if ((systemTypeFilterEnabled) && (itemVM.Role == (int)CRevFilterListVM.FilterType.SystemType))
					{
						if (!systemTypeAccepted.HasValue)
							systemTypeAccepted = false;
						if (!itemVM.IsActive)
							continue;
						String filterValue = item.systemType;
						systemTypeAccepted = (systemTypeAccepted.Value || String.Equals(filterValue, itemVM.Text2));
					}

					// The loop stops early only when all four categories have matched. If any
					// category is disabled, its value stays null and the loop runs to the end.
					if (levelAccepted.HasValue && levelAccepted.Value && spaceAccepted.HasValue && spaceAccepted.Value && systemAccepted.HasValue && systemAccepted.Value && systemTypeAccepted.HasValue && systemTypeAccepted.Value)
						break;
				}

				// The row is rejected if any category that was tested matched nothing.
				if ((levelAccepted.HasValue) && (!levelAccepted.Value) ||
					(spaceAccepted.HasValue) && (!spaceAccepted.Value) ||
					(systemAccepted.HasValue) && (!systemAccepted.Value) ||
					(systemTypeAccepted.HasValue) && (!systemTypeAccepted.Value))
				{
					GC.KeepAlive(this);
					return false;
				}
			}

			// The text filter is a case-insensitive substring search over nine fields, and the row
			// is rejected only if no field contains it. For example, "l2" matches a level named
			// "L2".
			if (!String.IsNullOrEmpty(filterText))
			{
				String filter = filterText.ToLower();
				if ((String.IsNullOrEmpty(item.group) || (!item.group.ToLower().Contains(filter))) &&
					(String.IsNullOrEmpty(item.format) || (!item.format.ToLower().Contains(filter))) &&
					(String.IsNullOrEmpty(item.riValue1) || (!item.riValue1.ToLower().Contains(filter))) &&
					(String.IsNullOrEmpty(item.riValue2) || (!item.riValue2.ToLower().Contains(filter))) &&
					(String.IsNullOrEmpty(item.riValue3) || (!item.riValue3.ToLower().Contains(filter))) &&
					(String.IsNullOrEmpty(item.riValue4) || (!item.riValue4.ToLower().Contains(filter))) &&
					(String.IsNullOrEmpty(item.partType) || (!item.partType.ToLower().Contains(filter))) &&
					(String.IsNullOrEmpty(item.system) || (!item.system.ToLower().Contains(filter))) &&
					(String.IsNullOrEmpty(item.level) || (!item.level.ToLower().Contains(filter))))
				{
					GC.KeepAlive(this);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Entries are added in this order: systems, system types, levels, spaces. A single index
		/// runs from 1 across all four lists. Empty values are shown as the localized "Undefined"
		/// text while the raw value is still passed to the entry. The old filterList is replaced
		/// entirely and the stored callback is attached to the new one.
		/// </summary>
		public void setFilters(List<String> systems, List<String> systemTypess, List<String> levels, List<String> spaces)
		{
			List<SimpleItemVM> items = new List<SimpleItemVM>();
			long index = 1;
			foreach (String filterTxt in systems)
			{
				String displayText = String.IsNullOrEmpty(filterTxt) ? CRevString.localStr(11108, "Undefined") : filterTxt;
				String categoryLabel = CRevString.localStr(11110, "System");
				SimpleItemVM item = new SimpleItemVM(displayText, filterTxt, categoryLabel, index++);
				item.Role = (int)CRevFilterListVM.FilterType.System;
				items.Add(item);
			}

			foreach (String filterTxt in systemTypess)
			{
				String displayText = String.IsNullOrEmpty(filterTxt) ? CRevString.localStr(11108, "Undefined") : filterTxt;
				String categoryLabel = CRevString.localStr(11112, "System types");
				SimpleItemVM item = new SimpleItemVM(displayText, filterTxt, categoryLabel, index++);
				item.Role = (int)CRevFilterListVM.FilterType.SystemType;
				items.Add(item);
			}

			foreach (String filterTxt in levels)
			{
				String displayText = String.IsNullOrEmpty(filterTxt) ? CRevString.localStr(11108, "Undefined") : filterTxt;
				String categoryLabel = CRevString.localStr(11114, "Level");
				SimpleItemVM item = new SimpleItemVM(displayText, filterTxt, categoryLabel, index++);
				item.Role = (int)CRevFilterListVM.FilterType.Level;
				items.Add(item);
			}

			foreach (String filterTxt in spaces)
			{
				String displayText = String.IsNullOrEmpty(filterTxt) ? CRevString.localStr(11108, "Undefined") : filterTxt;
				String categoryLabel = CRevString.localStr(11116, "Space");
				SimpleItemVM item = new SimpleItemVM(displayText, filterTxt, categoryLabel, index++);
				item.Role = (int)CRevFilterListVM.FilterType.Space;
				items.Add(item);
			}

			filterList = CRevFilterListVM.genericFilterList(items);
			if (m_filterAction != null)
				filterList.actionChangedFilter = m_filterAction;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Each entry is visible exactly when its category's switch is on. The FilterCondition text
		/// is applied only to entries that remain visible.
		/// </summary>
		private void setFilterItemVisibilities()
		{
			foreach (SimpleItemVM item in filterList.Items)
			{
				if (item.Role == (int)CRevFilterListVM.FilterType.Level)
					item.IsVisible = levelFilterEnabled;
				else if (item.Role == (int)CRevFilterListVM.FilterType.Space)
					item.IsVisible = spaceFilterEnabled;
				else if (item.Role == (int)CRevFilterListVM.FilterType.System)
					item.IsVisible = systemFilterEnabled;
				else if (item.Role == (int)CRevFilterListVM.FilterType.SystemType)
					item.IsVisible = systemTypeFilterEnabled;
				if ((item.IsVisible) && (!String.IsNullOrEmpty(FilterCondition)))
					item.ApplyFilter(FilterCondition);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Called from the FilterCondition setter; does nothing until a filter list with items
		/// exists.
		/// </summary>
		private void refreshFilterList()
		{
			if ((!(filterList is null)) && (!(filterList.Items is null)))
				setFilterItemVisibilities();
		}

		/// <summary>
		/// Fires for any property, including filterText and the enable switches. Visibilities are
		/// recomputed before RefreshVisibleItems, and then the callback is invoked with 0.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if ((!(filterList is null)) && (!(filterList.Items is null)))
			{
				setFilterItemVisibilities();
				filterList.RefreshVisibleItems();
			}
			if (m_filterAction != null)
				m_filterAction(0);
			GC.KeepAlive(this);
		}
	}
}
