/*
 * Lists the system types of one classification for the install tool bar and selects a default one.
 * The related system item is stored first because its systemProperty supplies both the document
 * and the classification. The types are gathered into a ListCollectionView, and onValueChanged
 * listens for changes of its current item. The view's position is set last, which is what actually
 * makes the initial choice.
 */
using System.Collections.Generic;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.ViewModels
{
    partial class CRevToolbarSystemTypeItemVM
    {
        /// <summary>
        /// Lists the document's system types of the related system's classification and selects the
        /// default one; choosing a type refills the related system list (onValueChanged).
        /// </summary>
        public CRevToolbarSystemTypeItemVM(string groupName, CRevToolbarSystemItemVM relatedSystemItem, long defaultSystemTypeId)
        {
            isValid = true;
            m_relatedSystemItem = relatedSystemItem;
            m_relatedSystemItem.initSystemList(null);

            resetBooleanFlags();
            isList = true;
            name = nameBySystemType;
            toolTip1 = name;
            this.groupName = groupName;

            CRevProductSystemProperty sys = m_relatedSystemItem.systemProperty;
            var types = new List<CRevSystemItemVM>();
            foreach (Element e in new FilteredElementCollector(sys.document).OfClass(typeof(MEPSystemType)))
            {
                MEPSystemType type = (MEPSystemType)e;
                // The enum is cast to int to compare it with the stored classification value, so
                // only types of the same classification are listed.
                if ((int)type.SystemClassification == sys.systemClassification)
                {
                    types.Add(new CRevSystemItemVM(type.Name, ElemId.GetValue(type.Id)));
                }
            }

            var view = new ListCollectionView(types);
            // Subscribing before the selection below lets a move to the default type reach
            // onValueChanged.
            view.CurrentChanged += onValueChanged;
            listItems = view;

            // If no type has the default id, or the list is empty, the code falls back to the
            // first item; on an empty list nothing ends up current.
            CRevSystemItemVM selected = types.Find(t => t.Id == defaultSystemTypeId);
            if (selected != null)
                view.MoveCurrentTo(selected);
            else
                view.MoveCurrentToFirst();
        }
    }
}
