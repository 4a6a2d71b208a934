/*
 * Drives a toolbar field for choosing or creating an MEP system for a product system property.
 * initSystemList puts allSystems behind a sorted ListCollectionView, and each change of the view's
 * current item runs onSystemSelectionChanged. That handler pushes the choice into the product
 * property and raises systemChanged. A placeholder entry with Role 2 switches the field into
 * add-new mode. While in that mode, the add and cancel commands either create a system entry from
 * the typed name and code, or return to an existing entry. The list itself is filled by the
 * related system-type item when its selection changes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Welvidor.WPFAPI.Utils;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;
using System.Windows.Data;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    class CRevToolbarSystemItemVM : CRevToolbarSimplePropertyItemVM
    {
        /// <summary>
        /// Raised after a selection change, but not while add-new mode is active.
        /// </summary>
        public Action<CRevToolbarSystemItemVM> systemChanged;
        private CRevSystemItemVM m_selectedSystemType = null;
        private RelayCommand m_addSystemCommand = null;
        private RelayCommand m_cancelAddSystemCommand = null;
        /// <summary>
        /// Id of the system to preselect; 0 means no preference. The system-type item reads it when
        /// it rebuilds the list.
        /// </summary>
        private long m_defaultSystemId = 0;
        /// <summary>
        /// The same list instance is the source of the view built in initSystemList, so it must be
        /// refilled in place rather than replaced.
        /// </summary>
        private List<CRevSystemItemVM> m_allSystems = null;
        /// <summary>
        /// Callback passed to initSystemList and invoked with each newly added system entry.
        /// </summary>
        protected Action<CRevSystemItemVM> addSystem = null;
        CRevProductSystemProperty m_system;

        public CRevToolbarSystemItemVM
           (
              CRevProductSystemProperty sys,
              string groupName,
              long defaultId
           )
        {
            isValid = true;
            // m_system must be assigned before nameBySystemType is read below, because that getter
            // dereferences it.
            m_system = sys;
            defaultSystemId = defaultId;

            addSystemCommand = new RelayCommand(addNewSystemClicked, canAddNewSystemExecute);
            cancelAddSystemCommand = new RelayCommand(cancelNewSystemClicked, canCancelNewSystemExecute);

            // isSystemList is set after the reset call so that the reset cannot overwrite it.
            resetBooleanFlags();
            isSystemList = true;
            name = nameBySystemType;
            toolTip1 = name;

            this.groupName = groupName;
        }

        public CRevProductSystemProperty systemProperty
        {
            get
            {
                return m_system;
            }
        }

        public void onSystemSelectionChanged(object sender, EventArgs e)
        {
            Element element = null;
            MEPSystem system = null;
            // A null selection changes nothing, and addNewSystemSelected keeps its previous value
            // for the check below.
            if (selectedSystem != null)
            {
                systemProperty.selectedSystem = selectedSystem;
                systemCode = selectedSystem.Code;
                systemName = selectedSystem.Name;
                // Choosing the placeholder copies its "Code"/"Name" labels into systemCode and
                // systemName. canAddNewSystemExecute rejects those labels, so adding stays
                // disabled until both fields are edited.
                if (selectedSystem.Role == 2)
                {
                    addNewSystemSelected = true;
                    m_system.set(null);
                }
                else
                {
                    addNewSystemSelected = false;
                    // Entries with Id 0 are not in the document yet, so the property keeps
                    // whatever system it held. The cast requires the looked-up element to be an
                    // MEPSystem.
                    if (selectedSystem.Id != 0)
                    {
                        element = m_system.document.GetElement(ElemId.Create(selectedSystem.Id));
                        if (element != null)
                        {
                            system = (MEPSystem)element;
                            m_system.set(system);
                        }
                    }
                }
            }
            if (systemChanged != null && (addNewSystemSelected == false))
            {
                systemChanged(this);
            }
        }

        // INTERFACE COMPATIBILITY
        public override bool synchToModel()
        {
            // Nothing is written to the model here; the call always reports success.
            bool result = true;
            return result;
        }

        public string nameBySystemType
        {
            get
            {
                // Supply, return, cold water and hot water labels each cover a fixed set of codes;
                // for example, 13 gives "Supply System" and 16 gives "Return System". Any unlisted
                // code falls back to "System".
                switch (m_system.systemTypeQpd)
                {
                    case 11:
                    case 13:
                    case 14:
                    case 24:
                        {
                            return CRevString.localStr(63490, "Supply System");
                        }
                    case 12:
                    case 15:
                    case 16:
                    case 17:
                        {
                            return CRevString.localStr(63492, "Return System");
                        }
                    case 21:
                        {
                            return CRevString.localStr(63494, "Cold Water System");
                        }
                    case 22:
                        {
                            return CRevString.localStr(63496, "Hot Water System");
                        }
                    default:
                        {
                            return CRevString.localStr(63498, "System");
                        }
                }
            }
        }

        public CRevSystemItemVM selectedSystemType
        {
            get
            {
                return m_selectedSystemType;
            }
            set
            {
                m_selectedSystemType = value;
            }
        }

        public virtual CRevSystemItemVM selectedSystem
        {
            get { return base.PropertyValue<CRevSystemItemVM>("selectedSystem"); }
            set { base.SetPropertyValue<CRevSystemItemVM>("selectedSystem", value); }
        }

        public virtual string systemCode
        {
            get { return base.PropertyValue<string>("systemCode"); }
            set { base.SetPropertyValue<string>("systemCode", value); }
        }

        public virtual string systemName
        {
            get { return base.PropertyValue<string>("systemName"); }
            set { base.SetPropertyValue<string>("systemName", value); }
        }

        public virtual bool addNewSystemSelected
        {
            get { return base.PropertyValue<bool>("addNewSystemSelected"); }
            set { base.SetPropertyValue<bool>("addNewSystemSelected", value); }
        }


        public RelayCommand addSystemCommand
        {
            get
            {
                return m_addSystemCommand;
            }
            set
            {
                m_addSystemCommand = value;
            }
        }

        public RelayCommand cancelAddSystemCommand
        {
            get
            {
                return m_cancelAddSystemCommand;
            }
            set
            {
                m_cancelAddSystemCommand = value;
            }
        }

        /// <summary>
        /// True only for a selected entry with Id 0 while this item's Role is not 2. Entries
        /// created by addNewSystemClicked fit this, because they are built with Id 0.
        /// </summary>
        public bool isNewSystem
        {
            get
            {
                if (selectedSystem != null)
                {
                    if (selectedSystem.Id == 0)
                    {
                        if (Role == 2)
                        {
                            return false;
                        }
                        return true;
                    }
                }
                return false;
            }
        }

        public long defaultSystemId
        {
            get { return m_defaultSystemId; }
            set { m_defaultSystemId = value; }
        }

        public void initSystemList(Action<CRevSystemItemVM> addSystemAction)
        {
            ListCollectionView listView = null;
            // Builds a fresh list and view, so calling this again discards any earlier entries and
            // selection handler.
            allSystems = new List<CRevSystemItemVM>();
            addSystem = addSystemAction;
            listView = new ListCollectionView(allSystems);
            listView.CustomSort = new CRevSystemItemComparer();
            listView.CurrentChanged += new EventHandler(onSystemSelectionChanged);
            listItems = listView;
        }

        public List<CRevSystemItemVM> allSystems
        {
            get { return m_allSystems; }
            set { m_allSystems = value; }
        }

        protected void addNewSystemClicked(object dmy)
        {
            CRevSystemItemVM systemItem = null;
            // The new entry gets Id 0, so onSystemSelectionChanged will not look it up in the
            // document. selectedSystemType must already be set by the system-type item, or the
            // next line fails.
            systemItem = new CRevSystemItemVM(systemName, systemCode, 0);
            systemItem.SystemTypeId = selectedSystemType.Id;
            systemItem.SystemTypeQpd = systemProperty.systemTypeQpd;
            allSystems.Add(systemItem);
            if (addSystem != null)
            {
                addSystem(systemItem);
            }
            // Selects the first view entry whose name matches. The duplicate-name check in
            // canAddNewSystemExecute means no earlier entry had that name when the command was
            // enabled.
            foreach (CRevSystemItemVM item in listItems)
            {
                if (item.Name.Equals(systemItem.Name))
                {
                    selectedSystem = item;
                    break;
                }
            }
        }

        protected bool canAddNewSystemExecute(object dmy)
        {
            // Checks run in order: the item must be in use, both fields must be non-null, neither
            // may equal its placeholder label or be blank, and the name must be unused. For
            // example, a name of "Name" or "  " disables the command.
            if (InUse == false)
            {
                return false;
            }
            if (systemCode == null || systemName == null)
            {
                return false;
            }
            if (systemCode.Equals(CRevString.localStr(63500, "Code")) || string.IsNullOrWhiteSpace(systemCode))
            {
                return false;
            }
            if (systemName.Equals(CRevString.localStr(63502, "Name")) || string.IsNullOrWhiteSpace(systemName))
            {
                return false;
            }
            else
            {
                // prevent creating systems with duplicate name
                foreach (CRevSystemItemVM item in listItems.SourceCollection)
                {
                    if (item.Name.Equals(systemName))
                    {
                        return false;
                    }
                }
                return ValidateProperties();
            }
        }

        protected void cancelNewSystemClicked(object dmy)
        {
            addNewSystemSelected = false;
            // Falls back to the second entry in the view's sorted order. With only one entry there
            // is nothing else to pick, so the selection is cleared.
            if (listItems.Count > 1)
            {
                selectedSystem = (CRevSystemItemVM)listItems.GetItemAt(1);
            }
            else
            {
                selectedSystem = null;
            }
        }

        protected bool canCancelNewSystemExecute(object dmy)
        {
            if (InUse == false)
            {
                return false;
            }
            if (listItems.Count == 1)
            {
                // only item is "Create new System", do nothing
                return false;
            }
            {
                return ValidateProperties();
            }
        }
    }
}
