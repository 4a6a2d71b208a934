/*
 * View model for a modeless window that edits an element group: its name, its list of devices and
 * the Revit view shown while picking. The constructor chooses one of two edit panels depending on
 * whether adding by space is allowed. It then builds the tool panel list, and the apply panel is
 * enabled only while the name is non-empty. Picked elements arrive through SetDevices, which adds
 * them or removes them depending on the edit panel's Add flag. Highlighting, zooming and pick
 * resets are requested from the Revit side by sending RevitViewRefreshType messages through
 * Messenger. Confirmations work by toggling AskRemoveAll or AskRemoveLinked and then reading
 * MessageBoxResult, so the answer must be written back while the flag is true. EditedGroup builds
 * the result without changing the group that was passed in.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using static Welvidor.BelviLix.CRevSchematicUtils;
using static Welvidor.BelviLix.CRevString;


namespace Welvidor.BelviLix.ViewModels
{
	public class EditElementGroupVM : ModelessWindowVM, IRevToolPanelsSource
	{
		/// <summary>
		/// Holds either the device group panel or the symbol group panel; its Add, AddMulti,
		/// AddSpace and Remove flags drive the matching Adding and Removing properties.
		/// </summary>
		private readonly CRevDomesticWaterDeviceGroupEditPanelVM editPanel;
		private ElementGroup original;


		public int PartClassId { get; set; }
		public InputFieldVM<string> Name { get; private set; }
		public ObservableCollection<SimpleItemVM<ElementGroupItem>> DevicesCollection { get; private set; }
		public ListCollectionView Views { get; private set; }

		public SimpleItemVM<ElementGroupItem> CurrentDevice
		{
			get { return PropertyValue(() => CurrentDevice); }
			set
			{
				SetPropertyValue(() => CurrentDevice, value);
				// Every assignment sends a highlight request, even when the same device is set
				// again.
				Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.HighLight));
			}
		}

		public string PartClassName
		{
			get { return PropertyValue(() => PartClassName); }
			set { SetPropertyValue(() => PartClassName, value); }
		}

		/// <summary>
		/// This is computed from the collection, so every code path that changes DevicesCollection
		/// raises the DevicesCount change itself.
		/// </summary>
		public int DevicesCount => DevicesCollection.Count;
		public bool AskRemoveAll
		{
			get { return PropertyValue(() => AskRemoveAll); }
			set { SetPropertyValue(() => AskRemoveAll, value); }
		}

		public bool AskRemoveLinked
		{
			get { return PropertyValue(() => AskRemoveLinked); }
			set { SetPropertyValue(() => AskRemoveLinked, value); }
		}

		public bool AddingDevices => editPanel.Add;

		public bool AddingMultiDevices => editPanel.AddMulti;

		public bool AddingSpace => editPanel.AddSpace;

		public bool RemovingDevice => editPanel.Remove;

		public MessageBoxResult MessageBoxResult
		{
			get { return PropertyValue(() => MessageBoxResult); }
			set { SetPropertyValue(() => MessageBoxResult, value); }
		}

		public CRevDomesticWaterGroupTypesVM GroupTypes { get; private set; }

		public RelayCommand RemoveDeviceCommand { get; private set; }
		public RelayCommand ZoomDeviceCommand { get; private set; }
		public RelayCommand ZoomAllDevicesCommand { get; private set; }

		public ElementGroup CurrentGroup { get; private set; }


		public ElementGroup EditedGroup
		{
			get
			{
				// Cloning the original keeps its other properties. Only the name, the part class
				// and the device list are replaced, and each read returns a new object.
				ElementGroup newGroup = (ElementGroup)(original?.Clone() ?? new ElementGroup());
				newGroup.Name = Name.Value;
				newGroup.PartClassId = PartClassId;
				newGroup.DeviceList.Clear();
				newGroup.DeviceList.AddRange(DevicesCollection.Select(si => { return si.Attachment; }));
				return newGroup;
			}
		}

		public ListCollectionView ToolPanels
		{
			get;
			private set;
		}


		public EditElementGroupVM(ElementGroup group, int partClassId, bool allowAddBySpace, List<View> allowedViews)
			: base()
		{
			original = group;
			PartClassId = partClassId;
			PartClassName = getPartClassName(partClassId);

			// Both panel types get the same localized tooltips; only the panel class differs.
			if (allowAddBySpace)
			{
				editPanel = new CRevSchematicDeviceGroupEditPanelVM($"{localStr(72024, "Add elements.")}",
					$"{localStr(72026, "Add elements (rubber band selection).")}",
					$"{localStr(72028, "Add elements by selecting space.")}",
					$"{localStr(72030, "Remove elements.")}",
					$"{localStr(72032, "Removes all the elements.")}");
			}
			else
			{
				editPanel = new CRevSchematicSymbolGroupEditPanelVM($"{localStr(72024, "Add elements.")}",
					$"{localStr(72026, "Add elements (rubber band selection).")}",
					$"{localStr(72028, "Add elements by selecting space.")}",
					$"{localStr(72030, "Remove elements.")}",
					$"{localStr(72032, "Removes all the elements.")}");
			}
			ToolPanels = new ListCollectionView(new List<CRevToolbarPanelVM>()
			{
				editPanel,
				new CRevDomesticWaterDeviceGroupApplyPanelVM()
				{
					IsButtonEnabled = (bid) => { return IsFinishAllowed(); }
				}
			});

			// The space button is shown only when adding by space is allowed.
			editPanel.ShowSpaceButton = allowAddBySpace;
			editPanel.RemoveAll = RemoveAllDevices;
			editPanel.AddRemoveChanged = () =>
			{
				Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.ResetPick));
			};
			Name = new InputFieldVM<string>(string.Empty)
			{
				Value = group?.Name ?? string.Empty
			};
			// With a null group the list starts empty.
			DevicesCollection = new(group is not null ? group.DeviceList.Select(CreateDeviceItem) : Array.Empty<SimpleItemVM<ElementGroupItem>>());
			RemoveDeviceCommand = new RelayCommand(ExecuteRemoveDeviceCommand, CanExecuteRemoveDeviceCommand);
			ZoomDeviceCommand = new RelayCommand(ExecuteZoomDeviceCommand, CanExecuteZoomDeviceCommand);
			ZoomAllDevicesCommand = new RelayCommand((o) => { Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.Zoom)); }, (o) => { return DevicesCollection?.Count > 0; });
			CurrentGroup = group;
			InitViews(allowedViews);
		}


		public void SetDevices(List<ElementGroupItem> devices)
		{
			devices.ForEach((ElementGroupItem d) =>
			{
				// The Add flag alone decides the mode; when Add is off, every picked item is
				// treated as a removal.
				if (editPanel.Add)
				{
					//Add devices
					var device = CreateDeviceItem(d);
					// Duplicate detection relies on SimpleItemVM equality with a newly created
					// item, whereas removal below matches on UniqueId.
					if (!DevicesCollection.Contains(device))
					{
						DevicesCollection.Add(device);
					}
				}
				else
				{
					//Remove devices
					var device = DevicesCollection.FirstOrDefault((si) => { return si.Attachment.UniqueId == d.UniqueId; });
					if (device is not null)
					{
						RemoveDevice(device);
					}
				}
			});
			NotifyPropertyChanged(() => DevicesCount);
		}

		private void InitViews(List<View> allowedViews)
		{
			List<SimpleItemVM> viewList = [];
			SimpleItemVM activeViewvm = null;
			if (allowedViews is not null)
			{
				Document doc = null;
				foreach (View v in allowedViews)
				{
					SimpleItemVM itemVm = new(v.Name, v.Id.GetValue());
					itemVm.Model = v;
					// The document is taken from the first view and its active view is matched by
					// name, so a view with the same name as the active one becomes the initial
					// selection.
					if (doc is null)
					{
						doc = v.Document;
					}
					if (v.Name == doc.ActiveView.Name)
					{
						activeViewvm = itemVm;
					}
					viewList.Add(itemVm);
				}
			}
			// The order comes from the SimpleItemVM comparison; if no view matched, MoveCurrentTo
			// gets null.
			viewList.Sort();
			Views = new ListCollectionView(viewList);
			Views.MoveCurrentTo(activeViewvm);
			// The handler is attached after the initial positioning, so opening the window does
			// not switch Revit's active view.
			Views.CurrentChanged += Views_CurrentChanged;
		}

		private void Views_CurrentChanged(object sender, EventArgs e)
		{
			if (Views.CurrentItem is null)
			{
				return;
			}
			SimpleItemVM itemVm = Views.CurrentItem as SimpleItemVM;
			if (itemVm is not null)
			{
				View view = itemVm.Model as View;
				if (view is not null)
				{
					// Switching the list selection makes that view the active view in Revit.
					UIDocument uidoc = new(view.Document);
					uidoc.ActiveView = view;
				}
			}
		}

		private bool IsFinishAllowed()
		{
			if (string.IsNullOrEmpty(Name.Value))
			{
				return false;
			}
			return true;
		}

		private SimpleItemVM<ElementGroupItem> CreateDeviceItem(ElementGroupItem d)
		{
			// A device counts as linked, and is shown as active, only when it has an element name;
			// a missing family name shows a localized "N/A".
			var linked = !String.IsNullOrEmpty(d.ElementName);
			var family = String.IsNullOrEmpty(d.FamilyName) ?
																		$"{localStr(62872, "N/A")}" :
																		d.FamilyName;
			var name = d.ElementName ?? String.Empty;
			return new SimpleItemVM<ElementGroupItem>(family, name, d.ElementId, d) { IsActive = linked };
		}

		private void RemoveAllDevices()
		{
			// Raising the flag and lowering it again lets the view ask the user, and the answer is
			// read back from MessageBoxResult.
			AskRemoveAll = true;
			AskRemoveAll = false;
			if (MessageBoxResult == MessageBoxResult.Yes)
			{
				DevicesCollection.Clear();
				NotifyPropertyChanged(() => DevicesCount);
				Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.ResetPick));
			}
		}

		private bool CanExecuteRemoveDeviceCommand(object obj)
		{
			return true;
		}

		private void ExecuteRemoveDeviceCommand(object obj)
		{
			if (obj is null)
			{
				return;
			}
			var deviceListItem = obj as SimpleItemVM<ElementGroupItem>;
			if (deviceListItem is not null)
			{
				RemoveDevice(deviceListItem);
				NotifyPropertyChanged(() => DevicesCount);
			}
		}

		private void RemoveDevice(SimpleItemVM<ElementGroupItem> toRemove)
		{
			// Only linked devices need confirmation, and only an explicit No keeps the device; any
			// other answer removes it.
			if (toRemove.Attachment.IsLinked)
			{
				AskRemoveLinked = true;
				AskRemoveLinked = false;
				if (MessageBoxResult == MessageBoxResult.No)
				{
					return;
				}
			}
			DevicesCollection.Remove(toRemove);
		}

		private bool CanExecuteZoomDeviceCommand(object obj)
		{
			return true;
		}

		private void ExecuteZoomDeviceCommand(object obj)
		{
			if (obj is null)
			{
				return;
			}
			var deviceListItem = obj as SimpleItemVM<ElementGroupItem>;
			if (deviceListItem is not null)
			{
				CurrentDevice = deviceListItem;
				// The device item is the message sender, which tells a single-device zoom apart
				// from the zoom-all command that sends with this view model.
				Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(deviceListItem, RevitViewRefreshType.Zoom));
			}
		}
	}
}
