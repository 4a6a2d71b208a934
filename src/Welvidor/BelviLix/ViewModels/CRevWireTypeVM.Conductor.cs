/*
 * Two jobs are handled here. onConductorOptionsChange reads the current item of each conductor
 * list through currentId and writes its Id, cast to the matching enum, into the wire type's
 * ConductorProperties. columnOf and columnIdAt let the management view model find which cell of a
 * row holds a changed field or list, and that cell's column id.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    partial class CRevWireTypeVM
    {
        /// <summary>
        /// Writes the chosen conductor materials, arrangements and insulation into the wire
        /// type, marks the row changed and has the arrangement rule checked again.
        /// </summary>
        private void onConductorOptionsChange(object sender, EventArgs e)
        {
            // A list with no current item leaves its property unchanged.
            ConductorProperties conductors = Attachment.ConductorProperties;
            long id;
            // Item ids are the enum values themselves. For example, a current material item with
            // Id 2 sets PhaseConductorCore to (MaterialType)2.
            if (currentId(materialsPh, out id))
                conductors.PhaseConductorCore = (MaterialType)id;
            if (currentId(materialsN, out id))
                conductors.NeutralConductorCore = (MaterialType)id;
            if (currentId(materialsPE, out id))
                conductors.PEConductorCore = (MaterialType)id;
            if (currentId(arrangements, out id))
                conductors.LiveConductorType = (WireArrangement)id;
            if (currentId(arrangementsPE, out id))
                conductors.PEConductorType = (WireArrangement)id;
            if (currentId(insulations, out id))
                conductors.Insulation = (WireInsulation)id;
            m_changesDone = true;
            // A null property name asks bound views to query the errors of the whole row again.
            raise_ErrorsChanged(this, new DataErrorsChangedEventArgs(null));
        }

        /// <summary>
        /// Column index of the cell that holds the given field or list, -1 when none does.
        /// </summary>
        public int columnOf(object field, out bool isPE)
        {
            isPE = false;
            for (int i = 0; i < m_fieldList.Count; i++)
            {
                CRevWireTypeCell cell = m_fieldList[i];
                // The PE list is tested before the other fields of the same cell, so a match on it
                // reports isPE true.
                if (cell.listPE != null && cell.listPE == field)
                {
                    isPE = true;
                    return i;
                }
                if (cell.doubleField == field || cell.intField == field || cell.boolField == field
                    || cell.stringField == field || (cell.list != null && cell.list == field))
                {
                    return i;
                }
            }
            // A result of -1 makes copyColumnValue try the next selected row.
            return -1;
        }

        public WireTypeColumn columnIdAt(int column)
        {
            // The index is expected to come from columnOf and to be non-negative.
            return m_fieldList[column].columnId;
        }

        private static bool currentId(ListCollectionView list, out long id)
        {
            // The as-cast means a null list, no current item or an item that is not a SimpleItemVM
            // all give false with id 0.
            SimpleItemVM item = list?.CurrentItem as SimpleItemVM;
            id = item != null ? item.Id : 0;
            return item != null;
        }
    }
}
