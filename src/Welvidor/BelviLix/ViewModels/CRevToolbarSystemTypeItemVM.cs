/*
 * Part of the toolbar item for choosing a system type. It links to a system item and rebuilds that
 * item's system list whenever the chosen type changes. The rebuilt list starts with a Role 2
 * placeholder labelled "Name"/"Code", followed by one entry for each MEP system of the chosen
 * type. The system item's selection is then kept or replaced, and the chosen type is recorded on
 * the system item, where addNewSystemClicked reads it.
 */
using System;
using System.Reflection;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    partial class CRevToolbarSystemTypeItemVM : CRevToolbarSimplePropertyItemVM
    {
        public string nameBySystemType
        {
            get
            {
                // Uses the same code groups as the system item's labels, with "Type" appended; for
                // example, 21 gives "Cold Water System Type".
                switch (m_relatedSystemItem.systemProperty.systemTypeQpd)
                {
                    case 11:
                    case 13:
                    case 14:
                    case 24:
                        {
                            return CRevString.localStr(63504, "Supply System Type");
                        }
                    case 12:
                    case 15:
                    case 16:
                    case 17:
                        {
                            return CRevString.localStr(63506, "Return System Type");
                        }
                    case 21:
                        {
                            return CRevString.localStr(63508, "Cold Water System Type");
                        }
                    case 22:
                        {
                            return CRevString.localStr(63510, "Hot Water System Type");
                        }
                    default:
                        {
                            return CRevString.localStr(63512, "System Type");
                        }
                }
            }
        }

        /// <summary>
        /// The linked system item. If it is null, or its view is not yet built, a type change
        /// updates nothing on the system side.
        /// </summary>
        private CRevToolbarSystemItemVM m_relatedSystemItem = null;

        public CRevToolbarSystemItemVM relatedSystemItem
        {
            get { return m_relatedSystemItem; }
        }

        private void onValueChanged(object sender, EventArgs e)
        {
            CRevSystemItemVM defaultSytem;
            CRevSystemItemVM systemTypeItem = null;
            defaultSytem = null;
            if (listItems == null || listItems.CurrentItem == null)
            {
                return;
            }
            if (m_relatedSystemItem != null && m_relatedSystemItem.listItems != null)
            {
                systemTypeItem = (CRevSystemItemVM)listItems.CurrentItem;
                initSystemsBySystemTypeId(systemTypeItem.Id);
                m_relatedSystemItem.selectedSystemType = systemTypeItem;
                // Refresh is needed because allSystems is a plain list, so the view shows the
                // rebuilt entries only after it is refreshed.
                m_relatedSystemItem.listItems.Refresh();
                // A real system that is already selected is kept; only a null selection or the
                // placeholder is replaced below.
                if (m_relatedSystemItem.selectedSystem != null
                     && m_relatedSystemItem.selectedSystem.Role != 2)
                {
                    return;
                }
                if (m_relatedSystemItem.listItems.Count == 1)
                {
                    // only [Create new System] is there
                    m_relatedSystemItem.selectedSystem = (CRevSystemItemVM)m_relatedSystemItem.listItems.GetItemAt(0);
                }
                else if (m_relatedSystemItem.listItems.Count > 1)
                {
                    defaultSytem = null;
                    // A defaultSystemId of 0 skips the search. For example, with id 0 and three
                    // entries, the entry at sorted position 1 is selected.
                    if (m_relatedSystemItem.defaultSystemId != 0)
                    {
                        foreach (CRevSystemItemVM sys in m_relatedSystemItem.listItems)
                        {
                            if (sys.Id != m_relatedSystemItem.defaultSystemId)
                            {
                                continue;
                            }
                            defaultSytem = sys;
                            break;
                        }
                    }
                    if (defaultSytem != null)
                    {
                        m_relatedSystemItem.selectedSystem = defaultSytem;
                    }
                    else
                    {
                        m_relatedSystemItem.selectedSystem = (CRevSystemItemVM)m_relatedSystemItem.listItems.GetItemAt(1);
                    }
                }
            }
        }

        private void initSystemsBySystemTypeId(long systemTypeId)
        {
            CRevSystem sys;
            CRevSystemItemVM item;
            CRevSystemItemVM systemItem = null;
            MEPSystem revitSystem = null;
            sys = null;
            item = null;
            // Cleared in place so the view built in initSystemList keeps watching the same list.
            m_relatedSystemItem.allSystems.Clear();
            systemItem = new CRevSystemItemVM(CRevString.localStr(63502, "Name"), CRevString.localStr(63500, "Code"), 0);
            // Role 2 marks the placeholder; onSystemSelectionChanged treats choosing it as a
            // request to add a new system.
            systemItem.Role = 2;
            m_relatedSystemItem.allSystems.Add(systemItem);
            foreach (MEPSystem tempSys in CRevSystemManager.instance().systems(ElemId.Create(systemTypeId)))
            {
                revitSystem = tempSys;
                sys = CRevSystem.create(revitSystem);
                item = new CRevSystemItemVM(sys.name, sys.code, sys.Id64);
                // Each entry records its Revit type id and its product type code, so entries added
                // later via addNewSystemClicked carry the same fields.
                item.SystemTypeId = ElemId.GetValue(((Element)sys.mepSystemType).Id);
                item.SystemTypeQpd = CRevSystemManager.instance().systemTypeQpd(sys);
                m_relatedSystemItem.allSystems.Add(item);
            }
        }
    }
}
