/*
 * Turns the messages of an operation result into two linked, filtered views for a report dialog.
 * createItemLists builds message rows (Role 0) and element rows (Role 1), collapses duplicates,
 * counts errors, warnings and infos, and attaches the sort order, filters and selection handlers.
 * The primary view lists messages or elements, depending on elementListShown. The secondary view
 * lists the rows linked to the current primary row, and the show flags decide which severities the
 * primary view keeps. Choosing an element row stores its id in showElementId, and
 * showElementCommand raises showElementRequested so handlers can act on it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

using Welvidor.BelviLix;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Data;

using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	[System.Reflection.DefaultMember("Item")]
	public class CRevReportVM : VMBase
	{
		private RelayCommand m_showElementCommand;
		private EventHandler m_showElementRequested;
		/// <summary>
		/// Maps a row's ToString() text to the first message row with that text; later rows with
		/// the same text are made inactive.
		/// </summary>
		private readonly Dictionary<string, CRevReportItemVM> m_nonDuplicateMessages;
		/// <summary>
		/// Maps an element id to the one element row left active for that element, the most severe
		/// row seen so far.
		/// </summary>
		private readonly Dictionary<long, CRevElementReportItemVM> m_nonDuplicateElements;

		public CRevReportVM(CRevOperationResult result)
		{
			m_nonDuplicateMessages = new Dictionary<string, CRevReportItemVM>();
			m_nonDuplicateElements = new Dictionary<long, CRevElementReportItemVM>();
			this.showElementCommand = new RelayCommand(this.showElementCmdExecute);
			// Must run before the show flags are set, because their setters refresh primaryList
			// and would find no list before this call.
			this.createItemLists(result);
			this.elementListShown = false;
			// Turns each non-empty severity on. Its enabled flag is set only when another severity
			// also has items. For example, 2 errors and nothing else give showErrors true with
			// errorEnabled left unset.
			if (this.errorCount != 0)
			{
				this.showErrors = true;
				if (this.infoCount != 0 || this.warningCount != 0)
				{
					this.errorEnabled = true;
				}
			}
			if (this.warningCount != 0)
			{
				this.showWarnings = true;
				if (this.errorCount != 0 || this.infoCount != 0)
				{
					this.warningEnabled = true;
				}
			}
			if (this.infoCount != 0)
			{
				this.ShowInfos = true;
				if (this.errorCount != 0 || this.warningCount != 0)
				{
					this.infoEnabled = true;
				}
			}
			this.collapseIfEmpty = 0;
		}

		public virtual ListCollectionView primaryList
		{
			get
			{
				ListCollectionView propertyValue = base.PropertyValue<ListCollectionView>("primaryList");
				return propertyValue;
			}
			set
			{
				base.SetPropertyValue<ListCollectionView>("primaryList", value);
			}
		}

		public virtual ListCollectionView secondaryList
		{
			get
			{
				ListCollectionView propertyValue = base.PropertyValue<ListCollectionView>("secondaryList");
				return propertyValue;
			}
			set
			{
				base.SetPropertyValue<ListCollectionView>("secondaryList", value);
			}
		}

		public bool elementListShown
		{
			get
			{
				bool flag = base.PropertyValue<bool>("elementListShown");
				return flag;
			}
			// Both filters read this flag, so both views are refreshed, but only when the value
			// actually changed.
			set
			{
				bool oldValue = base.PropertyValue<bool>("elementListShown");
				base.SetPropertyValue<bool>("elementListShown", value);
				if (oldValue == value)
				{
					return;
				}
				this.primaryList.Refresh();
				this.secondaryList.Refresh();
				GC.KeepAlive(this);
			}
		}

		public bool showErrors
		{
			get
			{
				bool flag = base.PropertyValue<bool>("showErrors");
				return flag;
			}
			set
			{
				bool oldValue = base.PropertyValue<bool>("showErrors");
				base.SetPropertyValue<bool>("showErrors", value);
				// Only the primary filter reads the show flags, so only the primary view is
				// refreshed.
				if (oldValue != value)
				{
					this.primaryList.Refresh();
				}
				GC.KeepAlive(this);
			}
		}

		public bool showWarnings
		{
			get
			{
				bool flag = base.PropertyValue<bool>("showWarnings");
				return flag;
			}
			set
			{
				bool oldValue = base.PropertyValue<bool>("showWarnings");
				base.SetPropertyValue<bool>("showWarnings", value);
				if (oldValue != value)
				{
					this.primaryList.Refresh();
				}
				GC.KeepAlive(this);
			}
		}

		public bool ShowInfos
		{
			get
			{
				bool flag = base.PropertyValue<bool>("ShowInfos");
				return flag;
			}
			set
			{
				bool oldValue = base.PropertyValue<bool>("ShowInfos");
				base.SetPropertyValue<bool>("ShowInfos", value);
				if (oldValue != value)
				{
					this.primaryList.Refresh();
				}
				GC.KeepAlive(this);
			}
		}

		public virtual bool errorEnabled
		{
			get
			{
				bool flag = base.PropertyValue<bool>("errorEnabled");
				return flag;
			}
			set
			{
				base.SetPropertyValue<bool>("errorEnabled", value);
			}
		}

		public virtual bool warningEnabled
		{
			get
			{
				bool flag = base.PropertyValue<bool>("warningEnabled");
				return flag;
			}
			set
			{
				base.SetPropertyValue<bool>("warningEnabled", value);
			}
		}

		public virtual bool infoEnabled
		{
			get
			{
				bool flag = base.PropertyValue<bool>("infoEnabled");
				return flag;
			}
			set
			{
				base.SetPropertyValue<bool>("infoEnabled", value);
			}
		}

		public virtual int errorCount
		{
			get
			{
				int num = base.PropertyValue<int>("errorCount");
				return num;
			}
			set
			{
				base.SetPropertyValue<int>("errorCount", value);
			}
		}

		public virtual int warningCount
		{
			get
			{
				int num = base.PropertyValue<int>("warningCount");
				return num;
			}
			set
			{
				base.SetPropertyValue<int>("warningCount", value);
			}
		}

		public virtual int infoCount
		{
			get
			{
				int num = base.PropertyValue<int>("infoCount");
				return num;
			}
			set
			{
				base.SetPropertyValue<int>("infoCount", value);
			}
		}

		public virtual bool showElement
		{
			get
			{
				bool flag = base.PropertyValue<bool>("showElement");
				return flag;
			}
			set
			{
				base.SetPropertyValue<bool>("showElement", value);
			}
		}

		public virtual long showElementId
		{
			get
			{
				long num = base.PropertyValue<long>("showElementId");
				return num;
			}
			set
			{
				base.SetPropertyValue<long>("showElementId", value);
			}
		}

		public virtual int collapseIfEmpty
		{
			get
			{
				int num = base.PropertyValue<int>("collapseIfEmpty");
				return num;
			}
			set
			{
				base.SetPropertyValue<int>("collapseIfEmpty", value);
			}
		}

		public bool isEmpty
		{
			get
			{
				int num;
				// True when no message was counted at all.
				if (this.errorCount + this.warningCount + this.infoCount == 0)
				{
					num = 1;
				}
				else
				{
					num = 0;
				}
				bool flag = num != 0;
				return flag;
			}
		}

		public bool isVisible
		{
			get
			{
				int num;
				// False only when the report is empty and collapseIfEmpty is nonzero. The
				// constructor sets it to 0, so the report starts visible.
				if (this.isEmpty && this.collapseIfEmpty != 0)
				{
					num = 0;
				}
				else
				{
					num = 1;
				}
				bool flag = num != 0;
				return flag;
			}
		}

		public RelayCommand showElementCommand
		{
			get
			{
				RelayCommand relayCommand = this.m_showElementCommand;
				return relayCommand;
			}
			set
			{
				this.m_showElementCommand = value;
			}
		}

		public event EventHandler showElementRequested
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_showElementRequested = (EventHandler)Delegate.Combine(this.m_showElementRequested, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_showElementRequested = (EventHandler)Delegate.Remove(this.m_showElementRequested, value);
				GC.KeepAlive(this);
			}
		}
		
		protected void raise_showElementRequested(object sender, EventArgs e) {
			EventHandler handler;
			// Copies the delegate to a local first, so a handler removed after the null check is
			// not called on a null reference.
			handler = this.m_showElementRequested;
			if (handler != null) {
				handler(sender, e);
			}
		}

		/// <summary>
		/// The counters start from their stored values and go up by one for each non-empty message,
		/// duplicates included.
		/// </summary>
		private void createItemLists(CRevOperationResult result)
		{
			List<CRevReportItemVM> items = new List<CRevReportItemVM>();
			Dictionary<string, CRevElementReportItemVM> elementItems = new Dictionary<string, CRevElementReportItemVM>();
			IEnumerator<CRevResultMessage> enumerator = result.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					CRevResultMessage resultMessage = enumerator.Current;
					if (resultMessage.isEmpty)
					{
						continue;
					}
					int code = resultMessage.code;
					// A message with code 0 or -1 and some text gets its text's hash code instead,
					// so messages with different text get different codes in the keys below.
					if ((code == 0 || code == -1) && !string.IsNullOrEmpty(resultMessage.message))
					{
						code = resultMessage.message.GetHashCode();
					}
					long elementId = 0;
					Element element = resultMessage.reference as Element;
					if (element != null && element.IsValidObject)
					{
						bool added = false;
						elementId = ElemId.GetValue(element.Id);
						// The key joins element id and code, for example element 42 with code 7
						// gives "42-7". Repeated messages for the same pair reuse one row.
						string key = string.Concat(elementId.ToString(), "-");
						key = string.Concat(key, code);
						CRevElementReportItemVM elementItem = null;
						if (elementItems.ContainsKey(key))
						{
							elementItem = elementItems[key];
							// A repeat only raises an existing row's severity: info becomes
							// warning, and info or warning becomes error. It never lowers it.
							if (resultMessage.isWarning && elementItem.isInfo)
							{
								elementItem.isWarning = true;
							}
							else if (resultMessage.isError && (elementItem.isInfo || elementItem.isWarning))
							{
								elementItem.isError = true;
							}
						}
						else
						{
							string name = element.Name;
							string panelName = null;
							// An electrical circuit row is named "Name (Panel)", or "Name ()" when
							// the circuit has no panel name. The panel name is also kept in Text3.
							if (element.Category != null && ElemId.GetCategoryValue(element.Category.Id) == BuiltInCategory.OST_ElectricalCircuit)
							{
								ElectricalSystem electricalSystem = element as ElectricalSystem;
								if (electricalSystem != null)
								{
									StringBuilder stringBuilder = new StringBuilder(element.Name);
									stringBuilder.Append(" (");
									if (electricalSystem.PanelName != null)
									{
										panelName = electricalSystem.PanelName;
										stringBuilder.Append(electricalSystem.PanelName);
									}
									stringBuilder.Append(")");
									name = stringBuilder.ToString();
								}
							}
							elementItem = new CRevElementReportItemVM(name, code, element);
							elementItem.Role = 1;
							if (element.Category != null)
							{
								elementItem.Text2 = element.Category.Name;
							}
							if (panelName != null)
							{
								elementItem.Text3 = panelName;
							}
							if (resultMessage.isError)
							{
								elementItem.isError = true;
							}
							else if (resultMessage.isWarning)
							{
								elementItem.isWarning = true;
							}
							items.Add(elementItem);
							elementItems.Add(key, elementItem);
							added = true;
						}
						// Keeps one active element row per element across codes. A new row that is
						// more severe replaces the active one, which is made inactive. Otherwise
						// the new row is made inactive. A row raised through a repeat above does
						// not re-enter this check.
						if (added && this.m_nonDuplicateElements.ContainsKey(elementId))
						{
							CRevElementReportItemVM existingItem = this.m_nonDuplicateElements[elementId];
							if (elementItem.isWarning && existingItem.isInfo || elementItem.isError && (existingItem.isInfo || existingItem.isWarning))
							{
								this.m_nonDuplicateElements.Remove(elementId);
								existingItem.IsActive = false;
								this.m_nonDuplicateElements.Add(elementId, elementItem);
							}
							else
							{
								elementItem.IsActive = false;
							}
						}
						else if (added)
						{
							this.m_nonDuplicateElements.Add(elementId, elementItem);
						}
					}
					// A message row is added for every non-empty message, including ones without a
					// valid element. Those keep elementId 0 and are never linked from an element
					// row.
					CRevReportItemVM messageItem = new CRevReportItemVM(resultMessage.message, (long)code, elementId);
					messageItem.Role = 0;
					if (resultMessage.isError)
					{
						messageItem.isError = true;
						this.errorCount = this.errorCount + 1;
					}
					else if (resultMessage.isWarning)
					{
						messageItem.isWarning = true;
						this.warningCount = this.warningCount + 1;
					}
					else
					{
						this.infoCount = this.infoCount + 1;
					}
					items.Add(messageItem);
					// Deduplicates message rows by their ToString() text; only the first row with
					// a given text stays active.
					string messageKey = messageItem.ToString();
					if (!this.m_nonDuplicateMessages.ContainsKey(messageKey))
					{
						this.m_nonDuplicateMessages.Add(messageKey, messageItem);
					}
					else
					{
						messageItem.IsActive = false;
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			// Both views wrap the same list instance. The primary view sorts by Role and then
			// Text1. The list itself is then sorted with CRevReportItemComparer before the
			// secondary view is created on it.
			this.primaryList = new ListCollectionView(items);
			SortDescription sortDescription = new SortDescription("Role", ListSortDirection.Ascending);
			this.primaryList.SortDescriptions.Add(sortDescription);
			SortDescription sortDescription1 = new SortDescription("Text1", ListSortDirection.Ascending);
			this.primaryList.SortDescriptions.Add(sortDescription1);
			items.Sort(new CRevReportItemComparer());
			this.secondaryList = new ListCollectionView(items);
			this.primaryList.CurrentChanged += new EventHandler(this.onPrimarySelectionChanged);
			this.secondaryList.CurrentChanged += new EventHandler(this.onSecondarySelectionChanged);
			this.primaryList.Filter = new Predicate<object>(this.primaryListFilter);
			this.secondaryList.Filter = new Predicate<object>(this.secondaryListFilter);
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// The secondary filter depends on the primary current item, so every new primary selection
		/// refreshes it. An element row also sets showElementId.
		/// </summary>
		private void onPrimarySelectionChanged(object sender, EventArgs args)
		{
			CRevReportItemVM currentItem = null;
			if (this.primaryList.CurrentItem != null)
			{
				currentItem = (CRevReportItemVM)this.primaryList.CurrentItem;
				if (currentItem.Role == 1)
				{
					this.showElementId = currentItem.elementReference;
				}
				this.secondaryList.Refresh();
			}
			GC.KeepAlive(this);
		}

		private void onSecondarySelectionChanged(object sender, EventArgs args)
		{
			CRevReportItemVM currentItem = null;
			if (this.secondaryList.CurrentItem != null)
			{
				currentItem = (CRevReportItemVM)this.secondaryList.CurrentItem;
				if (currentItem.Role == 1)
				{
					this.showElementId = currentItem.elementReference;
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// With the element list hidden, only message rows pass; when it is shown, only element
		/// rows pass. An inactive row is dropped. An active row passes when its severity's show
		/// flag is on. For example, an active warning message passes while showWarnings is true and
		/// the element list is hidden.
		/// </summary>
		private bool primaryListFilter(object item)
		{
			bool accepted;
			CRevReportItemVM reportItem = null;
			if (item == null)
			{
				accepted = false;
			}
			else
			{
				reportItem = (CRevReportItemVM)item;
				if (!this.elementListShown && reportItem.Role != 0)
				{
					GC.KeepAlive(this);
					accepted = false;
				}
				else if (!this.elementListShown || reportItem.Role == 1)
				{
					if (!reportItem.IsActive)
					{
						GC.KeepAlive(this);
						accepted = false;
					}
					else if (!this.showErrors || !reportItem.isError)
					{
						if (!this.showWarnings || !reportItem.isWarning)
						{
							if (!this.ShowInfos || !reportItem.isInfo)
							{
								accepted = false;
							}
							else
							{
								GC.KeepAlive(this);
								accepted = true;
							}
						}
						else
						{
							GC.KeepAlive(this);
							accepted = true;
						}
					}
					else
					{
						GC.KeepAlive(this);
						accepted = true;
					}
				}
				else
				{
					GC.KeepAlive(this);
					accepted = false;
				}
			}
			return accepted;
		}

		/// <summary>
		/// Shows nothing when the primary view has no current item. When the primary view lists
		/// messages, only element rows with the same Id as the selected message pass. When it lists
		/// elements, only message rows with a nonzero elementReference equal to the selected
		/// element's pass.
		/// </summary>
		private bool secondaryListFilter(object item)
		{
			bool accepted;
			CRevReportItemVM reportItem = null;
			bool linked;
			CRevReportItemVM primaryItem = null;
			linked = false;
			reportItem = null;
			primaryItem = null;
			try
			{
				if (item == null)
				{
					accepted = false;
				}
				else if (this.primaryList.CurrentItem != null)
				{
					reportItem = (CRevReportItemVM)item;
					primaryItem = (CRevReportItemVM)this.primaryList.CurrentItem;
					if (!this.elementListShown)
					{
						if (reportItem.Role != 1)
						{
							accepted = false;
						}
						else if (reportItem.Id != primaryItem.Id)
						{
							linked = false;
							accepted = linked;
						}
						else
						{
							linked = true;
							accepted = linked;
						}
					}
					else if (reportItem.Role != 0)
					{
						accepted = false;
					}
					else if (reportItem.elementReference == (long)0)
					{
						accepted = false;
					}
					else if (reportItem.elementReference != primaryItem.elementReference)
					{
						linked = false;
						accepted = linked;
					}
					else
					{
						linked = true;
						accepted = linked;
					}
				}
				else
				{
					accepted = false;
				}
			}
			finally
			{
				// primaryItem is never null here when reportItem is set, because both are assigned
				// in the same branch. A rejected row that is still selected and has a different Id
				// from the primary row is deselected, so no hidden row stays selected.
				if (!linked && reportItem != null && reportItem.IsSelected && primaryItem.Id != reportItem.Id)
				{
					reportItem.IsSelected = false;
				}
			}
			return accepted;
		}

		/// <summary>
		/// showElement is true only while the handlers run, so they can read it together with
		/// showElementId; the command parameter is ignored.
		/// </summary>
		private void showElementCmdExecute(object dmy)
		{
			this.showElement = true;
			this.raise_showElementRequested(this, new EventArgs());
			this.showElement = false;
		}
	}
}
