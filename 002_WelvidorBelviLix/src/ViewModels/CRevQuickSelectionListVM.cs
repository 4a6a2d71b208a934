using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// A list whose items are activated with one click (their IsActive is toggled by the view).
	/// An activated item is copied to the target list, if there is one; activating an item of the
	/// target list takes it out again and gives its source item back.
	/// </summary>
	public class CRevQuickSelectionListVM : VMBase
	{
		private CRevQuickSelectionListVM m_sourceList;
		private readonly Dictionary<SimpleItemVM, SimpleItemVM> m_sourceOfCopy = new Dictionary<SimpleItemVM, SimpleItemVM>();

		public CRevQuickSelectionListVM(string header)
		{
			Header = header;
			AllowItemToggle = true;
			FilterActiveItemsInSource = true;
			CopyActivatedItem = true;
		}

		public virtual string Header
		{
			get { return PropertyValue<string>("Header"); }
			set { SetPropertyValue<string>("Header", value); }
		}

		public virtual string ActionImagePath
		{
			get { return PropertyValue<string>("ActionImagePath"); }
			set { SetPropertyValue<string>("ActionImagePath", value); }
		}

		public CRevMultiSelListCollectionView<SimpleItemVM> Items
		{
			get { return PropertyValue<CRevMultiSelListCollectionView<SimpleItemVM>>("Items"); }
			private set { SetPropertyValue<CRevMultiSelListCollectionView<SimpleItemVM>>("Items", value); }
		}

		public CRevQuickSelectionListVM TargetList { get; private set; }

		/// <summary>
		/// Items for which this gives false are not shown.
		/// </summary>
		public Predicate<object> SourceFilter { get; set; }

		/// <summary>
		/// Makes the target list's item from an activated item; null means the item itself.
		/// </summary>
		public Func<SimpleItemVM, SimpleItemVM> CopyFunc { get; set; }

		/// <summary>
		/// False: an activated item is handled and made inactive again, so it stays in the list.
		/// </summary>
		public bool AllowItemToggle { get; set; }

		/// <summary>
		/// True: active items are not shown in a list that has a target list.
		/// </summary>
		public bool FilterActiveItemsInSource { get; set; }

		public bool ToggleActivatedItem { get; set; }

		public bool CopyActivatedItem { get; set; }

		protected bool SelfChange { get; set; }

		/// <summary>
		/// Raised after an item of this list was activated or deactivated.
		/// </summary>
		public event EventHandler ItemStateChanged;

		public void SetDataSource(IList source)
		{
			foreach (object item in source)
			{
				watch(item as SimpleItemVM);
			}
			CRevMultiSelListCollectionView<SimpleItemVM> items = new CRevMultiSelListCollectionView<SimpleItemVM>(source);
			items.Filter = isShown;
			Items = items;
		}

		public CRevQuickSelectionListVM CreateDuplicatingTargetList(string header, Type listType = null)
		{
			IList list = (IList)Activator.CreateInstance(listType ?? typeof(List<SimpleItemVM>));
			TargetList = new CRevQuickSelectionListVM(header);
			TargetList.m_sourceList = this;
			TargetList.SetDataSource(list);
			return TargetList;
		}

		public void AddToTargetList(SimpleItemVM item)
		{
			SimpleItemVM copy = CopyFunc != null ? CopyFunc(item) : item;
			if (copy == null || TargetList == null)
			{
				return;
			}
			((IList)TargetList.Items.SourceCollection).Add(copy);
			TargetList.watch(copy);
			m_sourceOfCopy[copy] = item;
			TargetList.Items.Refresh();
			Items.Refresh();
		}

		public void RemoveTargetListItem(SimpleItemVM item)
		{
			if (TargetList == null)
			{
				return;
			}
			((IList)TargetList.Items.SourceCollection).Remove(item);
			SimpleItemVM source;
			if (m_sourceOfCopy.TryGetValue(item, out source))
			{
				m_sourceOfCopy.Remove(item);
				SelfChange = true;
				source.IsActive = false;
				SelfChange = false;
			}
			TargetList.Items.Refresh();
			Items.Refresh();
		}

		protected virtual void OnItemActivateChanged(object sender, EventArgs e)
		{
			if (SelfChange)
			{
				return;
			}
			SimpleItemVM si = (SimpleItemVM)sender;
			if (si.IsActive && TargetList != null && CopyActivatedItem)
			{
				AddToTargetList(si);
			}
			if (si.IsActive && !AllowItemToggle)
			{
				SelfChange = true;
				si.IsActive = false;
				SelfChange = false;
			}
			Items.Refresh();
			ItemStateChanged?.Invoke(si, EventArgs.Empty);
		}

		protected virtual void OnTargetListItemActivateChanged(object sender, EventArgs e)
		{
			if (SelfChange)
			{
				return;
			}
			SimpleItemVM si = (SimpleItemVM)sender;
			if (si.IsActive)
			{
				RemoveTargetListItem(si);
			}
			ItemStateChanged?.Invoke(si, EventArgs.Empty);
		}

		private bool isShown(object item)
		{
			SimpleItemVM si = item as SimpleItemVM;
			if (FilterActiveItemsInSource && TargetList != null && si != null && si.IsActive)
			{
				return false;
			}
			return SourceFilter == null || SourceFilter(item);
		}

		private void watch(SimpleItemVM item)
		{
			if (item != null)
			{
				item.PropertyChanged += onItemPropertyChanged;
			}
		}

		private void onItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "IsActive")
			{
				return;
			}
			if (m_sourceList != null)
			{
				m_sourceList.OnTargetListItemActivateChanged(sender, EventArgs.Empty);
			}
			else
			{
				OnItemActivateChanged(sender, EventArgs.Empty);
			}
		}
	}
}
