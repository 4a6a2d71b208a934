using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevSelection
    {
        /// <summary>
        /// One element through the filter: the first pre-selected one when allowed, else a pick
        /// with the tip; null when the pick is cancelled.
        /// </summary>
        public Element selectElement(bool allowPreSelection, string tipText)
        {
            if (allowPreSelection)
            {
                List<Element> preSelected = new List<Element>();
                checkPreSelection(preSelected);
                if (preSelected.Count > 0)
                {
                    return preSelected[0];
                }
            }
            UIDocument uiDoc = m_uiDocument;
            uiDoc.Selection.ClearSelection();
            CRevView.checkValidView(uiDoc);
            Reference reference = null;
            try
            {
                reference = uiDoc.Selection.PickObject(ObjectType.Element, filter, tipText);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
            uiDoc.Selection.ClearSelection();
            return reference == null ? null : uiDoc.Document.GetElement(reference);
        }

        /// <summary>
        /// Elements through the filter. AutoSelect takes the current selection when there is one;
        /// Include starts the pick from it; Ignore leaves it out. Null when the pick is cancelled.
        /// </summary>
        public List<Element> selectElements(PreSelectionMode mode, string tipText)
        {
            List<Element> preSelected = new List<Element>();
            if (mode != PreSelectionMode.Ignore)
            {
                checkPreSelection(preSelected);
            }
            if (mode == PreSelectionMode.AutoSelect && preSelected.Count > 0)
            {
                return preSelected;
            }
            return selectElements(mode == PreSelectionMode.Include ? preSelected : new List<Element>(), tipText);
        }

        /// <summary>
        /// Elements picked through the filter, starting from the given ones; null when the pick
        /// is cancelled.
        /// </summary>
        public List<Element> selectElements(List<Element> preSelection, string tipText)
        {
            UIDocument uiDoc = m_uiDocument;
            CRevView.checkValidView(uiDoc);
            IList<Reference> picked = null;
            try
            {
                IList<Reference> preSelected = preSelection.Select(element => new Reference(element)).ToList();
                picked = uiDoc.Selection.PickObjects(ObjectType.Element, filter, tipText, preSelected.Count > 0 ? preSelected : null);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
            uiDoc.Selection.ClearSelection();
            return picked.Select(reference => uiDoc.Document.GetElement(reference)).Where(element => element != null).ToList();
        }

        /// <summary>A point picked with the snaps and the tip; null when the pick is cancelled.</summary>
        public static XYZ selectPoint(UIDocument uiDocument, ObjectSnapTypes snapTypes, string tipText)
        {
            uiDocument.Selection.ClearSelection();
            try
            {
                return uiDocument.Selection.PickPoint(snapTypes, tipText);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// An element picked at a point (the point and the reference are returned too), through
        /// the filter narrowed to the categories when given, or through no filter when all
        /// elements are allowed; null when the pick is cancelled.
        /// </summary>
        public Element selectElementSmart(ref XYZ targetPt, ref Reference reference, ObjectType objectType, bool allElements, List<BuiltInCategory> categoryList)
        {
            UIDocument uiDoc = m_uiDocument;
            CRevElementFilter oldFilter = filter;
            if (categoryList != null)
            {
                filter = new CRevElementFilter(uiDoc.Document);
                filter.combineFilter(oldFilter);
                filter.addRule(new CRevCategoryFilterRule(categoryList));
            }
            try
            {
                uiDoc.Selection.ClearSelection();
                CRevView.checkValidView(uiDoc);
                reference = uiDoc.Selection.PickObject(objectType, allElements ? null : filter, statusBarTip);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
            finally
            {
                filter = oldFilter;
            }
            if (reference == null)
            {
                return null;
            }
            targetPt = reference.GlobalPoint;
            return uiDoc.Document.GetElement(reference);
        }
    }
}
