/*
 * Keeps the links between classification codes and the project's additional properties as a list
 * of (classification guid, property guid) references, and lets the classification editor read,
 * copy and replace them. Property names are mapped to guids, and back, through m_allProps. Every
 * write goes through setPropertyGuids, which replaces a code's references as a whole and records
 * the code's guid once in m_updatedPropertyReferencies.
 */
using System.Collections.Generic;
using MrvProperty;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
    public partial class CRevClassificationPropertiesMngr
    {
        /// <summary>
        /// Whether the classification carries any additional property.
        /// </summary>
        public bool hasProperties(string classificationGuid)
        {
            return propertyGuidsOf(classificationGuid).Count > 0;
        }

        /// <summary>
        /// A copied classification (new guid) gets the additional properties of the original;
        /// hasProps tells whether it has any.
        /// </summary>
        public void copyPropertiesToNew(string oldGuid, string newGuid, ref bool hasProps)
        {
            // The old references are read into a separate list before any are written, so copying
            // onto the same guid just rewrites the same links.
            List<string> props = propertyGuidsOf(oldGuid);
            setPropertyGuids(newGuid, props);
            hasProps = props.Count > 0;
        }

        /// <summary>
        /// A dialog listing the project's properties by name, those the classification carries
        /// ticked.
        /// </summary>
        public unsafe CRevItemCheckDlgVM propertiesDialog(string classificationGuid)
        {
            List<string> names = new List<string>();
            List<string> carried = propertyGuidsOf(classificationGuid);
            List<bool> ticked = new List<bool>();
            // A null property array gives a dialog with no rows.
            CMrvPropertyArray* all = m_allProps;
            for (int i = 0; all != null && i < all->count; i++)
            {
                CProperty* prop = (CProperty*)all->items[i];
                names.Add(prop->m_name.ToString());
                // The dialog shows names, but ticks are decided by guid, so a row is ticked only
                // when its own property guid is referenced.
                ticked.Add(carried.Contains(prop->m_guid.ToString()));
            }
            CRevItemCheckDlgVM dlg = new CRevItemCheckDlgVM("Additional properties", names);
            // Relies on dlg.Items being in the same order as names, one item per name.
            for (int i = 0; i < ticked.Count; i++)
                dlg.Items[i].IsSelected = ticked[i];
            return dlg;
        }

        /// <summary>
        /// The classification carries the named properties from now on; returns whether it has any.
        /// </summary>
        public unsafe bool setProperties(string classificationGuid, List<string> propertyNames)
        {
            List<string> guids = new List<string>();
            CMrvPropertyArray* all = m_allProps;
            for (int i = 0; all != null && i < all->count; i++)
            {
                CProperty* prop = (CProperty*)all->items[i];
                // Matching is by name, so when two properties share a name, both get linked.
                if (propertyNames.Contains(prop->m_name.ToString()))
                    guids.Add(prop->m_guid.ToString());
            }
            setPropertyGuids(classificationGuid, guids);
            // An empty name list removes all of the classification's references and returns false.
            return guids.Count > 0;
        }

        private unsafe List<string> propertyGuidsOf(string classificationGuid)
        {
            List<string> guids = new List<string>();
            CMrvAdditionalPropArray* refs = m_allPropReferencesWithUpdates;
            for (int i = 0; refs != null && i < refs->count; i++)
            {
                CMrvAdditionalProp* reference = refs->GetAt(i);
                if (reference->classificationGuid.ToString() == classificationGuid)
                    guids.Add(reference->propertyGuid.ToString());
            }
            return guids;
        }

        /// <summary>
        /// Replaces the classification's property references and notes it among the updated ones.
        /// </summary>
        private unsafe void setPropertyGuids(string classificationGuid, List<string> propertyGuids)
        {
            CMrvAdditionalPropArray* refs = m_allPropReferencesWithUpdates;
            // With no reference array, nothing is changed and the guid is not recorded as updated.
            if (refs == null)
                return;
            // Runs backwards so RemoveAt does not shift entries the loop has not yet visited.
            for (int i = refs->count - 1; i >= 0; i--)
            {
                if (refs->GetAt(i)->classificationGuid.ToString() == classificationGuid)
                    refs->RemoveAt(i);
            }
            foreach (string propertyGuid in propertyGuids)
            {
                CMrvAdditionalProp* reference = NativeHeap.New<CMrvAdditionalProp>();
                reference->classificationGuid.assign(classificationGuid);
                reference->propertyGuid.assign(propertyGuid);
                refs->Add(reference);
            }
            // Contains keeps each classification guid in the updated list only once, however often
            // it is rewritten.
            if (!m_updatedPropertyReferencies.Contains(classificationGuid))
                m_updatedPropertyReferencies.Add(classificationGuid);
        }
    }
}
