/*
 * Backs an editor for one domestic water device group, or for a VAV zone when the flag is set, and
 * holds a working copy of the group's name, units, type and device list. The constructor builds a
 * toolbar edit panel and an apply panel, wires their callbacks, and fills the fields from the
 * given group. Callers feed devices in through SetDevices, which adds or removes them according to
 * the edit panel's current mode. Selection, removal and panel changes post RevitViewRefreshType
 * messages so the view can highlight, zoom or reset picking. Confirmations pulse a flag and read
 * the answer back at once, and EditedGroup returns a clone of the original with the edits applied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Autodesk.Revit.DB;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;

using CRevStr=Welvidor.BelviLix.CRevString;
using CRevMngr=Welvidor.BelviLix.CRevDomesticWaterDeviceGroupMngr;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix.ViewModels
{
    public class EditWaterDeviceGroupVM: ModelessWindowVM, IRevToolPanelsSource
    {
        #region Properties
        public EditWaterDeviceGroupVM(DomesticWaterDeviceGroup group, Boolean useAllPipingFields)
            : this(group, useAllPipingFields, false)
        {
        }

        /// <summary>
        /// The isVAVZone flag picks the edit panel variant and turns off the group type tree;
        /// useAllPipingFields makes both units and device type count toward IsFinishAllowed.
        /// </summary>
        public EditWaterDeviceGroupVM(DomesticWaterDeviceGroup group, Boolean useAllPipingFields, Boolean isVAVZone)
        {
            Original = group;
            CurrentGroupType = group.Type;
            HasDeviceType = useAllPipingFields;
            HasUnits = useAllPipingFields;
            IsVAVZone = isVAVZone;

            this.NameHeaderText = CRevStr.localStr(62912, "Name");
            this.GroupBoxText = CRevStr.localStr(62914, "Consumer");
            this.Title = CRevStr.localStr(62916, "Edit Device Group");
            // Both panel variants get the same localized texts, except that the add-by-space
            // tooltip and label come from virtual properties that a subclass can override.
            if (IsVAVZone)
            {
                EditPanel = new CRevVAVZoneEditPanelVM(
                    CRevStr.localStr(62876, "Add devices."),
                    CRevStr.localStr(62878, "Add devices (rubber band selection)."),
                    AddBySpaceTooltip,
                    AddBySpaceLabel,
                    CRevStr.localStr(62882, "Remove devices."),
                    CRevStr.localStr(62884, "Removes all the devices."),
                    CRevStr.localStr(62918, "Add devices by selecting a branch")
                    );
            }
            else
            {
                EditPanel = new CRevDomesticWaterDeviceGroupEditPanelVM(
                    CRevStr.localStr(62876, "Add devices."),
                    CRevStr.localStr(62878, "Add devices (rubber band selection)."),
                    AddBySpaceTooltip,
                    AddBySpaceLabel,
                    CRevStr.localStr(62882, "Remove devices."),
                    CRevStr.localStr(62884, "Removes all the devices."),
                    CRevStr.localStr(62918, "Add devices by selecting a branch"),
                   false, false);
            }

            // The apply panel asks IsFinishAllowed each time it queries a button, so its enabled
            // state follows the current name, units and type without extra notifications.
            this.ToolPanels = new ListCollectionView(new List<CRevToolbarPanelVM>()
            {
               EditPanel,
               new CRevDomesticWaterDeviceGroupApplyPanelVM()
               {
                   IsButtonEnabled = (int bid) =>
                   {
                       return IsFinishAllowed();
                   }
               }
            });

            EditPanel.RemoveAll = () => { RemoveAllDevices(); };
            // Any switch between add and remove on the panel sends ResetPick, so the pick in
            // progress starts again in the new mode.
            EditPanel.AddRemoveChanged = () => { Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.ResetPick)); };

            // Description always starts empty and is not loaded from the group. Units shows its
            // format error text when the typed value does not parse as an integer.
            Name = new InputFieldVM<string>(string.Empty) { Value = group?.Name ?? string.Empty };
            Description = new InputFieldVM<string>(string.Empty) { Value = string.Empty };
            Units = new InputFieldVM<int>( CRevStr.localStr(62856, "Invalid format for the units")) { Value = (group != null) ? group.Units : 0 };

            DevicesCollection = new ObservableCollection<SimpleItemVM<DomesticWaterDevice>>((group != null) ? group.DeviceList.Select(CreateDeviceItem) : null);

            // In VAV mode GroupTypes and SelectTypeCommand stay null, so the type picker must not
            // be bound there.
            if (!IsVAVZone)
            {
                InitTypes();
                SelectTypeCommand = new RelayCommand(ExecuteSelectTypeCommand);
            }
            RemoveDeviceCommand = new RelayCommand(ExecuteRemoveDeviceCommand, CanExecuteRemoveDeviceCommand);
            // Zoom is enabled only while the list holds at least one device.
            ZoomDevicesCommand = new RelayCommand(o => Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.Zoom)), o => DevicesCollection?.Count > 0);
            // Fills GroupTypeName and GroupSubTypeName for the starting type; a type of 0 shows
            // "Group not selected".
            SetGroup(group.Type);
            // The zone picker starts with an empty title and no items.
            AddByZoneDlg = new CRevMultiSelectListVM(string.Empty, new List<SimpleItemVM>());
        }

        public Boolean HasDeviceType { get; set; }

        public Boolean HasUnits { get; set; }
        
        public Boolean IsVAVZone { get; set; }
        public String Title
        {
            get
            {
                return PropertyValue<String>(() => Title);
            }

            set
            {
                SetPropertyValue<String>(() => Title, value);
            }
        }

        public String NameHeaderText
        {
            get
            {
                return PropertyValue<String>(() => NameHeaderText);
            }
            set
            {
                SetPropertyValue<String>(() => NameHeaderText, value);
            }
        }

        public String GroupBoxText
        {
            get
            {
                return PropertyValue<String>(() => GroupBoxText);
            }
            set
            {
                SetPropertyValue<String>(() => GroupBoxText, value);
            }
        }

        public InputFieldVM<String> Name { get; protected set; }

        public InputFieldVM<String> Description { get; protected set; }

        public InputFieldVM<Int32> Units { get; private set; }

        public ObservableCollection<SimpleItemVM<DomesticWaterDevice>> DevicesCollection { get; protected set; }

        public SimpleItemVM<DomesticWaterDevice> CurrentDevice
        {
            get
            {
                return PropertyValue<SimpleItemVM<DomesticWaterDevice>>(() => CurrentDevice);
            }
            set
            {
                // Every assignment sends HighLight, including assigning null and reassigning the
                // same item.
                SetPropertyValue<SimpleItemVM<DomesticWaterDevice>>(() => CurrentDevice, value);
                Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.HighLight));
            }
        }

        /// <summary>
        /// A collection change does not raise a change for this property, so each method that
        /// changes the list calls NotifyPropertyChanged for it by hand.
        /// </summary>
        public Int32 DevicesCount
        {
            get { return DevicesCollection.Count; }
        }

        public Int32 CurrentGroupType { get; protected set; }

        public string GroupTypeName
        {
            get { return PropertyValue<String>(() => GroupTypeName); }
            set { SetPropertyValue<String>(() => GroupTypeName, value); }
        }

        public string GroupSubTypeName
        {
            get { return PropertyValue<String>(() => GroupSubTypeName); }
            set { SetPropertyValue<String>(() => GroupSubTypeName, value); }
        }

        /// <summary>
        /// Prompt for devices that already belong to another group: Yes moves them, No adds only
        /// devices that have no group, and Cancel adds none.
        /// </summary>
        public string GroupConflictMessage
        {
            get { return CRevStr.localStr(62864, "Do you want to remove the objects from their current group and add them to the new group?") + Environment.NewLine + Environment.NewLine
                + CRevStr.localStr(62866, "Yes: Move from the current to the new") + Environment.NewLine
                + CRevStr.localStr(62868, "No: Add only objects that does not belong to any group") + Environment.NewLine
                + CRevStr.localStr(62870, "Cancel: Do not add any of the selected objects"); }
        }

        /// <summary>
        /// Works as a pulse: RemoveAllDevices sets it true and then false, and the view is expected
        /// to ask the user and store the reply in MessageBoxResult while it handles the change.
        /// </summary>
        public bool AskRemoveAll
        {
            get
            {
                return PropertyValue<Boolean>(() => AskRemoveAll);
            }

            set
            {
                SetPropertyValue<Boolean>(() => AskRemoveAll, value);
            }
        }

        public bool AskGroupConflickt
        {
            get
            {
                return PropertyValue<Boolean>(() => AskGroupConflickt);
            }
            set
            {
                SetPropertyValue<Boolean>(() => AskGroupConflickt, value);
            }
        }

        /// <summary>
        /// These three forward the edit panel's live state, so they change as the user switches
        /// tools without raising any notification here.
        /// </summary>
        public bool AddingDevices { get { return EditPanel.Add; } }

        public bool AddingMultiDevices { get { return EditPanel.AddMulti; } }

        public int AddingMode { get { return EditPanel.EditMode; } }

        public MessageBoxResult MessageBoxResult
        {
            get
            {
                return PropertyValue<MessageBoxResult>(() => MessageBoxResult);
            }
            set
            {
                SetPropertyValue<MessageBoxResult>(() => MessageBoxResult, value);
            }
        }

        public CRevDomesticWaterGroupTypesVM GroupTypes { get; private set; }
        public CRevMultiSelectListVM AddByZoneDlg { get; protected set; }

        public RelayCommand SelectTypeCommand { get; private set; }

        public RelayCommand RemoveDeviceCommand { get; private set; }

        public RelayCommand ZoomDevicesCommand { get; private set; }

        public virtual DomesticWaterDeviceGroup EditedGroup
        {
            get
            {
                // Each read makes a new clone, so Original stays unchanged until the caller
                // applies the result. Fields not set below, Description among them, keep the
                // original's values.
                DomesticWaterDeviceGroup group = (DomesticWaterDeviceGroup)Original.Clone();
                group.Name = Name.Value;
                group.Units = Units.Value;
                group.Type = CurrentGroupType;
                // The device list is rebuilt in the current display order rather than merged, so
                // removed devices are dropped.
                group.DeviceList.Clear();
                group.DeviceList.AddRange(DevicesCollection.Select(si => si.Attachment));

                return group;
            }
        }
       
        public ListCollectionView ToolPanels { get; private set; }

        protected CRevDomesticWaterDeviceGroupEditPanelVM EditPanel { get; private set; }

        protected virtual string AddBySpaceTooltip
        {
            get
            {
                return CRevStr.localStr(62880, "Add devices by selecting space.");
            }
        }

        protected virtual string AddBySpaceLabel
        {
            get
            {
                return CRevStr.localStr(-1, "Add by space.");
            }
        }

        /// <summary>
        /// The group passed to the constructor; EditedGroup clones it as the base of each result.
        /// </summary>
        protected DomesticWaterDeviceGroup Original { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Each device is handled by the mode of the panel at the time of the call. For example,
        /// with [A, B] listed, a remove call with [B, C] leaves [A]: B is matched through Equals on
        /// its attachment, and C is ignored. DevicesCount is raised once, after the whole batch.
        /// </summary>
        public virtual void SetDevices(List<DomesticWaterDevice> devices)
        {
            devices.ForEach(d =>
            {
                if (EditPanel.Add)
                {
                    SimpleItemVM<DomesticWaterDevice> newItem = CreateDeviceItem(d);
                    // An item is added only when Contains finds no equal item, so the SimpleItemVM
                    // equality decides what counts as a duplicate.
                    if (!DevicesCollection.Contains(newItem))
                    {
                        DevicesCollection.Add(newItem);
                    }
                }
                else
                {
                    SimpleItemVM < DomesticWaterDevice > itemToRemove = DevicesCollection.FirstOrDefault(si => si.Attachment.Equals(d));
                    if (itemToRemove != null)
                    {
                        DevicesCollection.Remove(itemToRemove);
                    }
                }
            });

            NotifyPropertyChanged(() => DevicesCount);
        }

        public void ResetToAddSingle()
        {
            EditPanel.ResetToAddSingle();
        }

        /// <summary>
        /// Opening the dialog and then reading DialogResult on the next line relies on IsOpen not
        /// returning until the dialog closes. The method returns true only for OK with at least one
        /// zone chosen; otherwise the list handed back is empty.
        /// </summary>
        public bool SelectZones(out List<SimpleItemVM> selectedZones)
        {
            selectedZones = new List<SimpleItemVM>();
            AddByZoneDlg.IsOpen = true;
            if (AddByZoneDlg.DialogResult == (Int32)ViewModels.DialogResult.OK)
            {
                selectedZones = AddByZoneDlg.SelectedItems;
            }

            return selectedZones.Count > 0;
        }

        /// <summary>
        /// A device without an element name is shown as inactive. In VAV mode the type column shows
        /// PartClassName with no "N/A" fallback, and the device's own Type becomes the item's Role.
        /// </summary>
        protected virtual SimpleItemVM<DomesticWaterDevice> CreateDeviceItem(DomesticWaterDevice d)
        {
            Boolean isActive = !string.IsNullOrEmpty(d.ElementName);
            string type = string.IsNullOrEmpty(d.TypeName) ? CRevStr.localStr(62872, "N/A") : d.TypeName;
            if (IsVAVZone)
            {
                type = d.PartClassName;
            }
            string name = (d.ElementName == null) ? string.Empty : d.ElementName;
            // The cast to Element gives the space's element name; a device with no space shows
            // empty name and number.
            string spaceName = ((Element)d.Space)?.Name ?? string.Empty;
            string spaceNumber = d.Space?.Number ?? string.Empty;
            return new SimpleItemVM<DomesticWaterDevice>(type, spaceName, spaceNumber, name, d.ElementWeakId, d) { Role = d.Type, IsActive = isActive };
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// The pulse gives the view its chance to ask the user; the list is cleared only when the
        /// stored answer is Yes.
        /// </summary>
        void RemoveAllDevices()
        {
            AskRemoveAll = true;
            AskRemoveAll = false;
            if (MessageBoxResult == MessageBoxResult.Yes)
            {
                DevicesCollection.Clear();
                NotifyPropertyChanged(() => DevicesCount);
                Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.ResetPick));
            }
        }

        void InitTypes()
        {
            // Each tuple holds a group id, its name and its list of subgroups as (id, name); the
            // tree gets one top-level node per group with its subgroups as children.
            List<Tuple<int, string, List<Tuple<int, string>>>> tmp = CRevMngr.groupTypes();
            TreeVM treeVm = new TreeVM();
            IEnumerable<TreeItemVM> treeItems = tmp.Select(tuple =>
            {
                TreeItemVM vm = new TreeItemVM(treeVm, null, tuple.Item2, tuple.Item1);
                IEnumerable<TreeItemVM> subItems = tuple.Item3.Select(subTuple =>
                {
                    TreeItemVM vmItem = new TreeItemVM(treeVm, vm, subTuple.Item2, subTuple.Item1);
                    return vmItem;
                });
                // ToList runs the lazy Select once, so each node exists once and keeps a single
                // parent reference.
                vm.Nodes.AddRange(subItems.ToList());
                return vm;
            });

            // The outer query is also materialized here, so the nodes the view shows are the same
            // objects held by the tree.
            treeVm.ItemsView = new ListCollectionView(treeItems.ToList());

            GroupTypes = new CRevDomesticWaterGroupTypesVM(CRevStr.localStr(62858, "Define Device Group"), treeVm);
        }

        /// <summary>
        /// The name is always required. The units text is required only when HasUnits is set, and a
        /// nonzero type only when HasDeviceType is set. For example, with HasUnits false and the
        /// units box empty, an edit with a name is still allowed.
        /// </summary>
        bool IsFinishAllowed()
        {
            if (string.IsNullOrEmpty(Name.Value) || (HasUnits && string.IsNullOrEmpty(Units.ValueString)) || (HasDeviceType && CurrentGroupType == 0))
            {
                return false;
            }

            return true;
        }

        void SetGroup(int subGroupId)
        {
            CurrentGroupType = subGroupId;
            string groupName = null;
            string subGroupName = null;
            // A failed lookup is shown the same way as no type: "Group not selected" with an empty
            // subtype.
            if (subGroupId != 0 && CRevMngr.getGroupNamesBySubGroup(subGroupId, ref groupName, ref subGroupName))
            {
                GroupTypeName = groupName;
                GroupSubTypeName = subGroupName;
            }
            else
            {
                GroupTypeName = CRevStr.localStr(62860, "Group not selected");
                GroupSubTypeName = string.Empty;
            }
        }

        /// <summary>
        /// Works like SelectZones: it relies on IsOpen blocking. OK with no tree selection keeps
        /// the current type.
        /// </summary>
        private void ExecuteSelectTypeCommand(object p)
        {
            GroupTypes.IsOpen = true;
            if (GroupTypes.DialogResult == (Int32)ViewModels.DialogResult.OK)
            {
                if (GroupTypes.TypeTree.SelectedItem == null)
                {
                    return;
                }
                // The selected node's Id is the one InitTypes took from the group or subgroup
                // tuple.
                SetGroup((int)GroupTypes.TypeTree.SelectedItem.Id);
            }
        }

        private bool CanExecuteRemoveDeviceCommand(object obj)
        {
            return CurrentDevice != null;
        }

        private void ExecuteRemoveDeviceCommand(object obj)
        {
            if (CurrentDevice == null)
            {
                return;
            }
            RemoveDevice(CurrentDevice);
            // After a removal the first remaining device is selected, or null when the list is
            // empty. That assignment also sends HighLight, just before ResetPick.
            CurrentDevice = DevicesCollection.FirstOrDefault();
            Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.ResetPick));
        }

        private void RemoveDevice(SimpleItemVM<DomesticWaterDevice> toRemove)
        {
            DevicesCollection.Remove(toRemove);
            NotifyPropertyChanged(() => DevicesCount);
        }

        #endregion
    }
}
