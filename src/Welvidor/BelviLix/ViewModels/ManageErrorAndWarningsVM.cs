/*
 * Builds the data behind a window that lists elements carrying warnings or errors, with filters by
 * part class, system type, level and warning code. The constructor makes one pass over the element
 * data: it collects the distinct filter values and wraps each element's warnings in item view
 * models tagged with that element's 1-based index. Selection is kept in step across the views: a
 * filter change refreshes the element list, an element change refreshes the description list, and
 * picking a warning in either list selects it in the other. Handlers are attached in
 * OnWindowLoaded and detached in PostOperations. The internalChange flag keeps the view model's
 * own selection moves from re-entering the selection handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Wpf = Welvidor.WPFAPI;
using SimpleItemVM = Welvidor.WPFAPI.ViewModels.Generic.SimpleItemVM<Welvidor.BelviLix.Interop.Calculation.CRevWarningItem>;

namespace Welvidor.BelviLix.ViewModels
{
	internal class ManageErrorAndWarningsVM : ModelessWindowVM
	{
		/// <summary>
		/// Id of the "All" entry; every CheckFilterValue overload treats a selected entry with this
		/// Id as matching anything.
		/// </summary>
		private static readonly int NoFiltering = -1;
		private List<CRevWarningElementData> warningdata;
		private List<WarningElemVM> warningdataListVM = new List<WarningElemVM>();
		/// <summary>
		/// Warning ids already placed in warningfilterVmList, so each id gets one filter entry even
		/// when many elements share it; created in CreateFiltersAndWarnings before its first
		/// AddElementWarnings call.
		/// </summary>
		private HashSet<int> foundWarnings;
		private List<SimpleItemVM> warningfilterVmList;
		private List<SimpleItemVM> allWarningsList;

		/// <summary>
		/// True while this class moves selections itself; the element, element-warning and
		/// description handlers return early on it, but OnCurrentFilterChanged does not check it.
		/// </summary>
		private bool internalChange = false;

		/// <summary>
		/// The single warning item currently flagged highlighted and selected;
		/// MarkCurrentWarningHighLighted clears it before flagging the next one.
		/// </summary>
		private SimpleItemVM currentActiveWarning = null;

		public ManageErrorAndWarningsVM(List<CRevWarningElementData> warningElems)
		{
			warningdata = warningElems;
			// Counts every element passed in, including those without warnings;
			// OnCurrentFilterChanged later replaces it with the visible count.
			ElementCount = warningdata.Count;

			CreateFiltersAndWarnings();
			ZoomDeviceCommand = new RelayCommand(ExecuteZoomDeviceCommand, CanExecuteZoomDeviceCommand);
			currentActiveWarning = null;
		}

		#region Properties

		public RelayCommand ZoomDeviceCommand { get; private set; }
		public ListCollectionView PartClassList { get; private set; }

		public ListCollectionView SystemTypeList { get; private set; }

		public ListCollectionView LevelList { get; private set; }

		public ListCollectionView WarningFilterList { get; private set; }
		public ListCollectionView WarningElemList { get; private set; }
		public ListCollectionView WarningDescriptionList { get; private set; }
		public int ElementCount { get; private set; }
		public bool PartClassListEnabled { get; private set; }
		public bool SystemTypeListEnabled { get; private set; }
		public bool LevelListEnabled { get; private set; }
		public bool WarningListEnabled { get; private set; }

		/// <summary>
		/// WarningDescriptionList's filter compares this element's Id with each warning's Role, so
		/// after a Refresh it shows only this element's warnings.
		/// </summary>
		public WarningElemVM CurrentElement
		{
			get => PropertyValue(() => CurrentElement);
			set => SetPropertyValue(() => CurrentElement, value);
		}

		#endregion

		public void PostOperations()
		{
			RemoveEventHandlers();
		}

		public void AddElementWarnings(CRevWarningElementData warningElem)
		{
			List<SimpleItemVM> warningItems = new List<SimpleItemVM>();
			// 1-based position among added elements, e.g. the third element gets 3; it is passed
			// to WarningElemVM and set as Role on each of its warnings, so that warnings can be
			// matched back to their element.
			int elemIndexAsId = warningdataListVM.Count + 1;
			// Falls back to the type name when the family name is null or empty.
			string name = !string.IsNullOrEmpty(warningElem.familyName) ? warningElem.familyName : warningElem.typeName;

			WarningElemVM elemVM = new WarningElemVM(warningElem.typeName, name, warningElem.elementId.ToString(),
													elemIndexAsId, warningElem);
			elemVM.UniqueId = Guid.NewGuid();

			warningElem.warningsAndErrors.ForEach((CRevWarningItem item) =>
				{
					SimpleItemVM newItem = new SimpleItemVM(item.code, item.description, item.explanation,
															item.correction, item.id, item);
					newItem.UniqueId = Guid.NewGuid();
					// If error, priority 0 else 1
					newItem.Priority = (item.isError ? 0 : 1);
					newItem.Role = elemIndexAsId;
					// Only the first item seen for an id enters the warning filter, so that entry
					// carries the first owning element's Role and texts.
					if (!foundWarnings.Contains(item.id))
					{
						foundWarnings.Add(item.id);
						warningfilterVmList.Add(newItem);
					}

					warningItems.Add(newItem);
				}
			);

			elemVM.AddWarnings(warningItems);
			warningdataListVM.Add(elemVM);
			// Every element's items go into allWarningsList, which WarningDescriptionList wraps
			// and filters by Role.
			allWarningsList.AddRange(warningItems);
		}

		public override void OnWindowLoaded()
		{
			base.OnWindowLoaded();
			AddEventHandlers();
			// Runs after the handlers are attached and with internalChange false, so
			// OnCurrentElemChanged can fill the description list for the first element.
			WarningElemList.MoveCurrentToFirst();
		}

		/// <summary>
		/// Elements whose hasWarningsOrErrors is false are left out of every list and filter.
		/// </summary>
		private void CreateFiltersAndWarnings()
		{
			HashSet<int> foundpcIds = new HashSet<int>();
			HashSet<string> foundSystemNames = new HashSet<string>();
			HashSet<string> foundLevelNames = new HashSet<string>();
			foundWarnings = new HashSet<int>();
			List<Wpf.ViewModels.SimpleItemVM> partClassVmList = new List<Wpf.ViewModels.SimpleItemVM>();
			List<Wpf.ViewModels.SimpleItemVM> systemVmList = new List<Wpf.ViewModels.SimpleItemVM>();
			List<Wpf.ViewModels.SimpleItemVM> levelVmList = new List<Wpf.ViewModels.SimpleItemVM>();
			warningfilterVmList = new List<SimpleItemVM>();
			allWarningsList = new List<SimpleItemVM>();

			warningdata.ForEach((CRevWarningElementData item) =>
				{
					if (item.hasWarningsOrErrors)
					{
						if (!foundpcIds.Contains(item.partClassId))
						{
							foundpcIds.Add(item.partClassId);
							// Part class entries use partClassId as Id, while system and level
							// entries use running counters; the string overloads of
							// CheckFilterValue compare Text1, so those counters only need to
							// differ from NoFiltering.
							partClassVmList.Add(new Wpf.ViewModels.SimpleItemVM(item.partClassName, item.partClassId));
						}

						// Get systype names
						item.systemTypeNames.ForEach((string sysTypeName) =>
						{
							if (!foundSystemNames.Contains(sysTypeName))
							{
								foundSystemNames.Add(sysTypeName);
								systemVmList.Add(new Wpf.ViewModels.SimpleItemVM(sysTypeName, systemVmList.Count + 1));
							}
						});

						// Add level names
						if (!foundLevelNames.Contains(item.elemLevelName))
						{
							foundLevelNames.Add(item.elemLevelName);
							// The elevation is kept in ValueDouble for the sort below.
							var levelvm = new Wpf.ViewModels.SimpleItemVM(item.elemLevelName, levelVmList.Count + 1)
							{
								ValueDouble = item.levelElevation,
							};
							levelVmList.Add(levelvm);
						}
						AddElementWarnings(item);
					}
				}
			);

			bool enabled = false;
			PartClassList = SetFilterView(partClassVmList, out enabled);
			PartClassListEnabled = enabled;

			SystemTypeList = SetFilterView(systemVmList, out enabled);
			SystemTypeListEnabled = enabled;

			// Orders levels by rising elevation; values within 0.0001 compare equal (3.0 and
			// 3.00005 give 0), and List.Sort does not keep the order of equal items.
			levelVmList.Sort((Wpf.ViewModels.SimpleItemVM item1, Wpf.ViewModels.SimpleItemVM item2) =>
				{
					if (Math.Abs(item1.ValueDouble - item2.ValueDouble) < 0.0001)
						return 0;
					if (item1.ValueDouble > item2.ValueDouble)
						return 1;
					else
						return -1;
				}
			);

			LevelList = SetFilterView(levelVmList, out enabled);
			LevelListEnabled = enabled;

			enabled = false;
			List<SimpleItemVM> warningFilterItems = new List<SimpleItemVM>();
			// "All" is prepended only when there are two or more distinct warnings; with one, the
			// list holds just that entry and WarningListEnabled stays false, so the filter ignores
			// it.
			if (warningfilterVmList?.Count > 1)
			{
				string allText = LocalString.Get(76004, "All");
				warningFilterItems.Add(
					new SimpleItemVM(allText, NoFiltering, new CRevWarningItem(NoFiltering, allText))
				);
				enabled = true;
			}
			warningFilterItems.AddRange(warningfilterVmList);
			WarningFilterList = new ListCollectionView(warningFilterItems);
			WarningListEnabled = enabled;

			WarningElemList = new ListCollectionView(warningdataListVM);
			// An element is shown only when it passes every enabled filter.
			WarningElemList.Filter = (object item) =>
			{
				return CheckFilterValue(item as WarningElemVM);
			};

			WarningDescriptionList = new ListCollectionView(allWarningsList);
			// With no current element, nothing passes.
			WarningDescriptionList.Filter = (object item) =>
			{
				var elemVM = CurrentElement;
				if (elemVM == null && item == null)
					return false;

				SimpleItemVM warnItem = item as SimpleItemVM;
				if (warnItem == null || elemVM == null)
					return false;

				return elemVM.Id == warnItem.Role;
			};
		}

		/// <summary>
		/// The filter views are moved to their first entry, the "All" entry where there is one,
		/// while internalChange is set and before subscribing, so these moves reach no handler.
		/// </summary>
		private void AddEventHandlers()
		{
			internalChange = true;
			PartClassList?.MoveCurrentToFirst();
			SystemTypeList?.MoveCurrentToFirst();
			LevelList?.MoveCurrentToFirst();

			WarningFilterList?.MoveCurrentToFirst();

			if (PartClassList != null)
				PartClassList.CurrentChanged += OnCurrentFilterChanged;
			if (SystemTypeList != null)
				SystemTypeList.CurrentChanged += OnCurrentFilterChanged;
			if (LevelList != null)
				LevelList.CurrentChanged += OnCurrentFilterChanged;
			if (WarningFilterList != null)
				WarningFilterList.CurrentChanged += OnCurrentFilterChanged;
			if (WarningElemList != null)
			{
				WarningElemList.CurrentChanged += OnCurrentElemChanged;
				WarningElemList.Cast<WarningElemVM>().ToList().ForEach((WarningElemVM elemVm) =>
				{
					// Each element's own warning list is subscribed; the handler then reads the
					// current element's list.
					elemVm.WarningList.CurrentChanged += OnCurrentElemWarningChanged;
				});
			}
			WarningDescriptionList.CurrentChanged += OnCurrentWarningDescriptionChanged;
			internalChange = false;
		}

		private void RemoveEventHandlers()
		{
			// Mirrors AddEventHandlers so that PostOperations leaves no subscriptions on the
			// views.
			internalChange = true;
			if (PartClassList != null)
				PartClassList.CurrentChanged -= OnCurrentFilterChanged;
			if (SystemTypeList != null)
				SystemTypeList.CurrentChanged -= OnCurrentFilterChanged;
			if (LevelList != null)
				LevelList.CurrentChanged -= OnCurrentFilterChanged;
			if (WarningFilterList != null)
				WarningFilterList.CurrentChanged -= OnCurrentFilterChanged;
			if (WarningElemList != null)
			{
				WarningElemList.CurrentChanged -= OnCurrentElemChanged;
				WarningElemList.Cast<WarningElemVM>().ToList().ForEach((WarningElemVM elemVm) =>
				{
					elemVm.WarningList.CurrentChanged -= OnCurrentElemWarningChanged;
				});
			}
			if (WarningDescriptionList != null)
			{
				WarningDescriptionList.CurrentChanged -= OnCurrentWarningDescriptionChanged;
			}
			internalChange = false;
		}

		/// <summary>
		/// Example: two levels give three entries, "All" plus both, with enabled true; one level
		/// gives a single entry with enabled false, and the CheckFilterValue overloads then always
		/// pass.
		/// </summary>
		private ListCollectionView SetFilterView(List<Wpf.ViewModels.SimpleItemVM> items, out bool enabled)
		{
			enabled = false;
			List<Wpf.ViewModels.SimpleItemVM> filterVmList = new List<Wpf.ViewModels.SimpleItemVM>();
			if (items?.Count > 1)
			{
				string allText = LocalString.Get(76004, "All");
				filterVmList.Add(new Wpf.ViewModels.SimpleItemVM(allText, NoFiltering));
				enabled = true;
			}
			filterVmList.AddRange(items);

			return new ListCollectionView(filterVmList);
		}

		/// <summary>
		/// Passes when part class, system type and level match, and at least one of the element's
		/// warnings passes the warning filter. Example: with warning id 12 selected, an element
		/// holding ids 5 and 12 is shown and one holding only 5 is hidden.
		/// </summary>
		private bool CheckFilterValue(WarningElemVM elemVM)
		{
			if (elemVM != null)
			{
				var elemData = elemVM.Attachment;
				if (CheckFilterValue(PartClassListEnabled, PartClassList, elemData.partClassName)
					&& CheckFilterValue(SystemTypeListEnabled, SystemTypeList, elemData.systemTypeNames)
					&& CheckFilterValue(LevelListEnabled, LevelList, elemData.elemLevelName))
				{
					var item = elemData.warningsAndErrors.Find((CRevWarningItem item) =>
						{
							return CheckFilterValue(WarningListEnabled, WarningFilterList, item.id);
						}
					);
					return item != null;
				}
			}
			return false;
		}

		private bool UpdateWarningDescriptions(SimpleItemVM warnItem)
		{
			bool newSelection = false;
			// Acts only when the warning belongs to the current element (Role equals Id); returns
			// whether a matching description item was found and selected.
			if (warnItem != null && WarningDescriptionList != null
				&& CurrentElement != null && warnItem.Role == CurrentElement.Id)
			{
				var warningDescriptionItem = WarningDescriptionList.Cast<SimpleItemVM>().FirstOrDefault((item) =>
					{
						// Role and Id together identify one warning of one element, because an id
						// can recur across elements.
						return warnItem.Role == item.Role && warnItem.Id == item.Id;
					}
				);
				if (warningDescriptionItem != null)
				{
					MarkCurrentWarningHighLighted(warningDescriptionItem);
					WarningDescriptionList.MoveCurrentTo(warningDescriptionItem);
					NotifyPropertyChanged(() => WarningDescriptionList);
					newSelection = true;
				}
			}

			return newSelection;
		}

		#region Event Hanlders

		private void OnCurrentFilterChanged(object sender, EventArgs args)
		{
			// Refresh re-runs CheckFilterValue on every element, and ElementCount then reports how
			// many remain visible.
			if (!InUse)
				return;

			if (WarningElemList != null)
			{
				WarningElemList.Refresh();
				ElementCount = WarningElemList.Count;
				NotifyPropertyChanged(() => ElementCount);

				// If no element is selected, select the first
				if (CurrentElement == null)
				{
					WarningElemList.MoveCurrentToFirst();
				}
			}
		}

		private void OnCurrentElemChanged(object sender, EventArgs args)
		{
			if (!InUse || internalChange || WarningElemList == null)
				return;

			// With no visible elements, a refresh re-applies the description filter against
			// whatever CurrentElement holds.
			if (WarningElemList.Count == 0)
			{
				WarningDescriptionList.Refresh();
				return;
			}

			// Set so that the moves in the element's warning list and in the description list
			// below do not re-enter the selection handlers.
			internalChange = true;
			// Update warning in right browser window
			if (CurrentElement != null && WarningDescriptionList != null)
			{
				WarningDescriptionList.Refresh();
				// Make sure that first item is always selected
				if (CurrentElement.WarningList != null && CurrentElement.WarningList.CurrentItem == null)
				{
					CurrentElement.WarningList.MoveCurrentToFirst();
				}

				// If warning item is selected: update right browser
				if (CurrentElement.WarningList?.CurrentItem != null)
				{
					SimpleItemVM currentItem = CurrentElement.WarningList.CurrentItem as SimpleItemVM;
					MarkCurrentWarningHighLighted(currentItem);
					UpdateWarningDescriptions(currentItem);
				}
			}
			internalChange = false;
		}

		/// <summary>
		/// newCurrent must not be null. When the previous warning belongs to another element, that
		/// element's warning list is cleared, so one warning at most looks selected across all
		/// elements; that element is looked up only among the currently visible ones.
		/// </summary>
		private void MarkCurrentWarningHighLighted(SimpleItemVM newCurrent)
		{
			if (currentActiveWarning != null)
			{
				currentActiveWarning.IsHighlighted = false;
				currentActiveWarning.IsSelected = false;
				if (currentActiveWarning.Role != newCurrent.Role)
				{
					var elemVM = WarningElemList.Cast<WarningElemVM>().ToList().Find((WarningElemVM elem) =>
					{
						return elem.Id == currentActiveWarning.Role;
					});
					if (elemVM != null)
						elemVM.WarningList.MoveCurrentTo(null);
				}
			}
			currentActiveWarning = newCurrent;
			currentActiveWarning.IsHighlighted = true;
			currentActiveWarning.IsSelected = true;
		}

		/// <summary>
		/// Picking a warning in the current element's list selects the same warning in the
		/// description list.
		/// </summary>
		private void OnCurrentElemWarningChanged(object sender, EventArgs args)
		{
			if (!InUse || internalChange)
				return;

			object item = CurrentElement?.WarningList?.CurrentItem;
			if (item != null)
			{
				if (item is SimpleItemVM warnItem)
				{
					UpdateWarningDescriptions(warnItem);
				}
			}
		}

		/// <summary>
		/// The reverse sync: a pick in the description list selects the matching warning, by Role
		/// and Id, in the current element's list.
		/// </summary>
		private void OnCurrentWarningDescriptionChanged(object sender, EventArgs args)
		{
			if (!InUse || internalChange || CurrentElement == null)
				return;

			internalChange = true;
			// Update selection in left hand
			var elemVM = CurrentElement;
			var elemWarningListVM = elemVM.WarningList;
			if (WarningDescriptionList.CurrentItem != null && elemWarningListVM != null)
			{
				var descrWarning = WarningDescriptionList.CurrentItem as SimpleItemVM;
				var targetWarning = elemWarningListVM.Cast<SimpleItemVM>().ToList().Find(
					(SimpleItemVM warnItem) =>
					{
						return warnItem.Role == descrWarning.Role && warnItem.Id == descrWarning.Id;
					}
				);

				if (targetWarning != null)
				{
					MarkCurrentWarningHighLighted(targetWarning);
					elemWarningListVM.MoveCurrentTo(targetWarning);
				}
			}
			internalChange = false;
		}

		#endregion

		/// <summary>
		/// Used for system types because an element can carry several; it passes when the selected
		/// entry's Text1 is among them.
		/// </summary>
		private bool CheckFilterValue(bool enabled, ListCollectionView view, List<string> values)
		{
			if (enabled && view.CurrentItem != null)
			{
				if (view.CurrentItem is Wpf.ViewModels.SimpleItemVM item && item.Id != NoFiltering)
				{
					return values.Contains(item.Text1);
				}
			}

			return true;
		}

		/// <summary>
		/// Used for part class and level names, compared with Text1.
		/// </summary>
		private bool CheckFilterValue(bool enabled, ListCollectionView view, string value)
		{
			if (enabled && view.CurrentItem != null)
			{
				if (view.CurrentItem is Wpf.ViewModels.SimpleItemVM item && item.Id != NoFiltering)
				{
					return item.Text1.Equals(value);
				}
			}

			return true;
		}

		/// <summary>
		/// Used for warning ids, compared with the entry's Id.
		/// </summary>
		private bool CheckFilterValue(bool enabled, ListCollectionView view, long value)
		{
			if (enabled && view.CurrentItem != null)
			{
				if (view.CurrentItem is Wpf.ViewModels.SimpleItemVM item && item.Id != NoFiltering)
				{
					return item.Id == value;
				}
			}

			return true;
		}

		/// <summary>
		/// The command is always executable; ExecuteZoomDeviceCommand ignores null and any argument
		/// that is not a WarningElemVM.
		/// </summary>
		private bool CanExecuteZoomDeviceCommand(object obj)
		{
			return true;
		}

		private void ExecuteZoomDeviceCommand(object obj)
		{
			if (obj == null)
				return;

			if (obj is WarningElemVM warningElem)
			{
				CurrentElement = warningElem;
				// Makes the element current, then sends a message with the element and
				// RevitViewRefreshType.Zoom.
				Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(warningElem, RevitViewRefreshType.Zoom));
			}
		}
	}
}
