/*
 * Manages a list of filter check items whose Ids act as bit flags. filterState packs the Ids of
 * active items into one long, and its setter turns a long back into IsActive states; activeCount
 * counts active items. All three skip items whose Text1 is "-" as separators, and activeCount also
 * leaves out the Role 999 row added by useSelectAllAndNoneButtons. The select-all and clear
 * commands drive every item through setFilterItemState.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public partial class CRevFilterListVM : SimpleListVM
	{
		public virtual string summaryLabel
		{
			get
			{
				string result = base.PropertyValue<string>("summaryLabel");
				return result;
			}
			set
			{
				base.SetPropertyValue<string>("summaryLabel",
				value);
			}
		}

		/// <summary>
		/// ORs together the Id of every active non-separator item. For example, active items with
		/// Ids 1 and 4 and an inactive item with Id 2 give 1 | 4 = 5, and no active items give 0.
		/// </summary>
		[RestorableProperty]
		public long filterState
		{
			get
			{
				SimpleItemVM simpleItemVM = null;
				long num = 0L;
				using (List<SimpleItemVM>.Enumerator enumerator = base.Items.GetEnumerator()) {
					while (enumerator.MoveNext()) {
						simpleItemVM = enumerator.Current;
						if (simpleItemVM.Text1 == "-") {
							continue;
						}
						if (simpleItemVM.IsActive) {
							num |= simpleItemVM.Id;
						}
					}
				}
				GC.KeepAlive(this);
				long result = num;
				return result;
			}
			set {
        SimpleItemVM simpleItemVM = null;
        List<SimpleItemVM>.Enumerator enumerator = base.Items.GetEnumerator();
        while (enumerator.MoveNext()) {
          simpleItemVM = enumerator.Current;
          if (simpleItemVM.Text1 == "-") {
            continue;
          }
          // An item becomes active when any of its Id bits is set in value, so setting 5 activates
          // Ids 1 and 4 and deactivates Id 2. Each Id must be a distinct bit for the getter to
          // return the same mask.
          simpleItemVM.IsActive = (simpleItemVM.Id & value) > 0L;
        }
        GC.KeepAlive(this);
      }
    }

		public int activeCount
		{
			get
			{
				SimpleItemVM simpleItemVM = null;
				int num = 0;
				using (List<SimpleItemVM>.Enumerator enumerator = base.Items.GetEnumerator()) {
					while (enumerator.MoveNext()) {
						{
							simpleItemVM = enumerator.Current;
						}
						{
							bool expr_17 = (simpleItemVM.Text1 == "-");
							if (expr_17) {
								continue;
							}
						}
						// Role 999 marks the row inserted by useSelectAllAndNoneButtons, which is
						// not a filter itself and so is not counted.
						if (simpleItemVM.Role == 999) {
							continue;
						}
						if (simpleItemVM.IsActive) {
							num++;
						}
					}
				}
				GC.KeepAlive(this);
				int result = num;
				return result;
			}
		}

		public Action<long> actionChangedFilter
        {
			get
			{
				Action<long> result = this.m_actionChangedFilter;
				return result;
			}
			set
			{
				this.m_actionChangedFilter = value;
			}
		}

		public long latestChanged
        {
			get
			{
				long result = this.m_latestChanged;
				return result;
			}
			set
			{
				this.m_latestChanged = value;
			}
		}

		public bool suppressChanges
        {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return this.m_suppressChanges;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				this.m_suppressChanges = value;
			}
		}

		private void includeNonCommonFilter(List<SimpleItemVM> items)
        {
			// Id 16 gives this item its own bit in the filterState mask, and the
			// onActivationChanged handler reports its toggles like the other items.
			SimpleItemVM simpleItemVM = new SimpleItemVM(
				Welvidor.BelviLix.CRevString.localStr(33528, "Non-common parameters"),
				16L);
			simpleItemVM.ActiveStateChanged += onActivationChanged;
			// Inserting at index 3 needs at least three items already in the list, or List.Insert
			// throws ArgumentOutOfRangeException.
			items.Insert(3, simpleItemVM);
			m_maxItems++;
		}

		public void includeNonCommonFilter()
		{
			this.includeNonCommonFilter(base.Items);
		}

		public void useSelectAllAndNoneButtons()
		{
			Action<object> execute = new Action<object>(this.selectAll);
			this.selectAllCmd = new RelayCommand(execute, null);
			execute = new Action<object>(this.clearSelection);
			this.clearSelectionCmd = new RelayCommand(execute, null);
			// The row at index 0 gets Role 999 so activeCount skips it; it is not a separator, so
			// filterState still reads and writes it.
			SimpleItemVM item = new SimpleItemVM();
			item.Role = 999;
			base.Items.Insert(0, item);
			GC.KeepAlive(this);
		}

		public RelayCommand selectAllCmd
		{
			get
			{
				RelayCommand result = m_selectAllCmd;
				return result;
			}
			set
            {
                m_selectAllCmd = value;
            }
		}

		public RelayCommand clearSelectionCmd
		{
			get
			{
				RelayCommand result = m_clearSelectionCmd;
				return result;
			}
			set
            {
                m_clearSelectionCmd = value;
            }
		}

		private void selectAll(object dmy)
		{
			SimpleItemVM simpleItemVM = null;
			using (List<SimpleItemVM>.Enumerator enumerator = base.Items.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					{
						simpleItemVM = enumerator.Current;
					}
					// Every item, separators and the Role 999 row included, is passed to
					// setFilterItemState by its Id.
					this.setFilterItemState(simpleItemVM.Id, true);
				}
			}
			GC.KeepAlive(this);
		}

		private void clearSelection(object dmy)
		{
			SimpleItemVM simpleItemVM = null;
			using (List<SimpleItemVM>.Enumerator enumerator = base.Items.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					{
						simpleItemVM = enumerator.Current;
					}
					this.setFilterItemState(
						simpleItemVM.Id,
						false);
				}
			}
			GC.KeepAlive(this);
		}

		private Action<long> m_actionChangedFilter;

		private long m_latestChanged;

		private bool m_suppressChanges;

		private RelayCommand m_selectAllCmd;

		private RelayCommand m_clearSelectionCmd;

		private int m_maxItems;
    }
}
