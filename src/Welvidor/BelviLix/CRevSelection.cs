/*
 * Runs interactive picking in the active Revit document. A selection object holds a UIDocument, an
 * element filter, a status-bar tip and a linked-element flag, and its many overloads fill in
 * defaults and forward to fuller overloads. The rectangle and reference pickers clear the current
 * selection, check the view, run a Revit pick with the shared filter and tip, and clear the
 * selection again; they return null when the user cancels. Network and branch pickers swap in a
 * filter that combines the caller's filter with a category rule, pick an element, then put the
 * previous filter back. Dispose releases whichever filter is held at that time, if it is
 * disposable.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix
{
    public partial class CRevSelection : Welvidor.BelviLix.Common.View.IModelPointFollowUp, IDisposable
    {
        /// <summary>
        /// Passed to the rectangle and reference pick calls and used to screen pre-selected
        /// elements. Network and branch pickers replace it for one pick and then restore it.
        /// </summary>
        private CRevElementFilter m_filter;
        /// <summary>
        /// Prompt used by the overloads that take no tip text of their own.
        /// </summary>
        private string m_statusBarTip;
        private bool m_selectLinkedElements;
        private UIDocument m_uiDocument;
        /// <summary>
        /// Cached result of the UIView property, valid only while its ViewId matches the active
        /// view's id.
        /// </summary>
        private UIView m_activeUiView;
        /// <summary>
        /// Last model point reported through OnNewModelPoint.
        /// </summary>
        private XYZ m_currentPos;

        public CRevElementFilter filter
        {
            get
            {
                CRevElementFilter ret = m_filter;
                return ret;
            }
            set
            {
                m_filter = value;
            }
        }

        public string statusBarTip
        {
            get
            {
                string ret = m_statusBarTip;
                return ret;
            }
            set
            {
                m_statusBarTip = value;
            }
        }

        public bool selectLinkedElements
        {
            get
            {
                bool ret = m_selectLinkedElements;
                return ret;
            }
            set
            {
                m_selectLinkedElements = value;
            }
        }

        public UIDocument document
        {
            get
            {
                UIDocument ret = m_uiDocument;
                return ret;
            }
        }

        /// <summary>
        /// Read from the document on each call, so it follows the user when they switch views.
        /// </summary>
        public virtual View View
        {
            get
            {
                View ret = m_uiDocument.ActiveView;
                return ret;
            }
        }

        public virtual UIView UIView
        {
            get
            {
                // The cached UIView is reused only while it still belongs to the active view.
                // After a view switch the ids differ and the lookup below runs again.
                if (m_activeUiView != null && m_activeUiView.ViewId == m_uiDocument.ActiveView.Id)
                {
                    return m_activeUiView;
                }

                // The CRevView is needed only for the lookup, so the using block disposes it once
                // the UIView has been taken.
                using (CRevView view = new CRevView(m_uiDocument.ActiveView))
                {
                    m_activeUiView = view.uiView(m_uiDocument);
                }
                return m_activeUiView;
            }
        }

        /// <summary>
        /// Defaults: a filter built on the document, the default tip, and linked elements turned
        /// off.
        /// </summary>
        public CRevSelection(UIDocument uiDoc)
        {
            m_uiDocument = uiDoc;
            filter = new CRevElementFilter(uiDoc.Document);
            statusBarTip = CRevString.localStr(22470, "Please, select parts.");
            selectLinkedElements = false;
        }

        public CRevSelection(UIDocument uiDoc, string tipText)
        {
            m_uiDocument = uiDoc;
            filter = new CRevElementFilter(uiDoc.Document);
            statusBarTip = tipText;
            selectLinkedElements = false;
        }

        /// <summary>
        /// The cast means the filter is released only when its type supports disposal; a null
        /// filter is skipped.
        /// </summary>
        private void disposeFilter()
        {
            if (filter != null)
            {
                IDisposable disposable = filter as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        public virtual void OnNewModelPoint(XYZ p)
        {
            m_currentPos = p;
        }

        public CRevConnector selectConnector(ref Reference selectedReference)
        {
            CRevConnector ret = selectConnector(false, ref selectedReference);
            return ret;
        }

        public Element selectElement(bool allowPreSelection)
        {
            Element ret = selectElement(allowPreSelection, statusBarTip);
            return ret;
        }

        /// <summary>
        /// The smart overloads differ only in object type, the all-elements flag and the category
        /// list. For example, selectAllElementSmart picks PointOnElement with the flag set to true,
        /// and selectElementSmartCategories passes its category list through.
        /// </summary>
        public Element selectElementSmart(ref XYZ targetPt, ref Reference reference, ObjectType objectType)
        {
            Element ret = selectElementSmart(ref targetPt, ref reference, objectType, false, null);
            return ret;
        }

        public Element selectElementSmart(ref XYZ targetPt, ref Reference reference)
        {
            Element ret = selectElementSmart(ref targetPt, ref reference, ObjectType.Element, false, null);
            return ret;
        }

        public Element selectAllElementSmart(ref XYZ targetPt, ref Reference reference)
        {
            Element ret = selectElementSmart(ref targetPt, ref reference, ObjectType.PointOnElement, true, null);
            return ret;
        }

        public Element selectElementSmartCategories(ref XYZ targetPt, ref Reference reference, List<BuiltInCategory> categoryList)
        {
            Element ret = selectElementSmart(ref targetPt, ref reference, ObjectType.Element, false, categoryList);
            return ret;
        }

        public bool searchNearbyElement(XYZ searchPt, List<BuiltInCategory> categoryList, ref Element selElem)
        {
            bool ret = searchNearbyElement(searchPt, categoryList, true, ref selElem);
            return ret;
        }

        public List<Element> selectElements(List<Element> preSelection)
        {
            List<Element> ret = selectElements(preSelection, statusBarTip);
            return ret;
        }

        public List<Element> selectElements(PreSelectionMode selMode)
        {
            List<Element> ret = selectElements(selMode, statusBarTip);
            return ret;
        }

        /// <summary>
        /// allowPreSelection true maps to AutoSelect and false maps to Ignore.
        /// </summary>
        public List<Element> selectElements(bool allowPreSelection, string tipText)
        {
            PreSelectionMode mode = allowPreSelection ? PreSelectionMode.AutoSelect : PreSelectionMode.Ignore;
            List<Element> ret = selectElements(mode, tipText);
            return ret;
        }

        public List<Element> selectElements(bool allowPreSelection)
        {
            PreSelectionMode mode = allowPreSelection ? PreSelectionMode.AutoSelect : PreSelectionMode.Ignore;
            List<Element> ret = selectElements(mode, statusBarTip);
            return ret;
        }

        public List<Element> selectElementsByRectangle()
        {
            UIDocument uiDoc = m_uiDocument;
            // Clearing first stops a highlighted selection left from earlier from being mixed into
            // the pick.
            uiDoc.Selection.ClearSelection();
            CRevView.checkValidView(uiDoc);
            List<Element> elements = new List<Element>();
            try
            {
                // Revit throws OperationCanceledException when the user presses Esc; the catch
                // below handles it.
                IList<Element> picked = uiDoc.Selection.PickElementsByRectangle(filter, statusBarTip);
                if (picked != null)
                {
                    elements.AddRange(picked);
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // A cancel yields null, while a pick that returns no elements yields an empty
                // list, so callers can tell the two cases apart.
                return null;
            }
            // Removes the highlight left by the pick so the picked elements do not stay selected
            // in the document.
            uiDoc.Selection.ClearSelection();
            return elements;
        }

        public Element selectPipeOrDuctNetwork(bool allowPreSelection)
        {
            string tip = CRevString.localStr(75612, "Select a part from the network");
            Element ret = selectPipeOrDuctNetwork(allowPreSelection, true, true, false, tip);
            return ret;
        }

        /// <summary>
        /// The category list is built from the flags. For example, pipe and mechanical equipment
        /// set to true gives the six pipe categories plus OST_MechanicalEquipment, seven in all.
        /// With every flag false, the category rule receives an empty list.
        /// </summary>
        public Element selectPipeOrDuctNetwork(bool allowPreSelection, bool allowPipingNw, bool allowDuctNw, bool allowMechEquipment, string text)
        {
            // The caller's filter is kept so it can be combined into the temporary filter and
            // restored afterwards.
            CRevElementFilter oldFilter = filter;
            List<BuiltInCategory> categories = new List<BuiltInCategory>();
            if (allowPipingNw)
            {
                BuiltInCategory[] pipeCategories = new BuiltInCategory[]
                {
                    BuiltInCategory.OST_PipeCurves,
                    BuiltInCategory.OST_FlexPipeCurves,
                    BuiltInCategory.OST_PipeFitting,
                    BuiltInCategory.OST_PipeAccessory,
                    BuiltInCategory.OST_PlumbingFixtures,
                    BuiltInCategory.OST_Sprinklers
                };
                categories.AddRange(pipeCategories);
            }
            if (allowDuctNw)
            {
                BuiltInCategory[] ductCategories = new BuiltInCategory[]
                {
                    BuiltInCategory.OST_DuctFitting,
                    BuiltInCategory.OST_DuctCurves,
                    BuiltInCategory.OST_DuctAccessory,
                    BuiltInCategory.OST_DuctTerminal,
                    BuiltInCategory.OST_FlexDuctCurves
                };
                categories.AddRange(ductCategories);
            }
            if (allowMechEquipment)
            {
                categories.Add(BuiltInCategory.OST_MechanicalEquipment);
            }
            // The new filter carries the old filter's rules plus the category rule, so the picked
            // element must satisfy both.
            filter = new CRevElementFilter(m_uiDocument.Document);
            filter.combineFilter(oldFilter);
            filter.addRule(new CRevCategoryFilterRule(categories));
            Element selected = selectElement(allowPreSelection, text);
            // Restoring the filter keeps later calls on this instance from staying limited to
            // network categories.
            filter = oldFilter;
            return selected;
        }

        /// <summary>
        /// Covers duct categories plus mechanical equipment, and no pipe categories.
        /// </summary>
        public Element selectDuctNetwork(bool allowPreSelection)
        {
            string tip = CRevString.localStr(22528, "Select duct from network");
            Element ret = selectPipeOrDuctNetwork(allowPreSelection, false, true, true, tip);
            return ret;
        }

        public Element selectPipeNetwork(bool allowPreSelection)
        {
            string tip = CRevString.localStr(22532, "Select pipe from network");
            Element ret = selectPipeOrDuctNetwork(allowPreSelection, true, false, true, tip);
            return ret;
        }

        public List<Element> selectDuctBranch()
        {
            List<Element> ret = selectDuctBranch(null);
            return ret;
        }

        public List<Element> selectPipeBranch()
        {
            // The system is passed by reference so the overload can write back to it; the value is
            // discarded here.
            int system = 0;
            List<Element> ret = pickPipeBranch(ref system);
            return ret;
        }

        public List<Element> selectSprinklerPipeBranch()
        {
            // Same path as selectPipeBranch, except that the system starts at 23.
            int system = 23;
            List<Element> ret = pickPipeBranch(ref system);
            return ret;
        }

        public bool selectHeatingPipeBranch(ref List<Element> branch1, ref List<Element> branch2)
        {
            bool ret = selectHeatingPipeBranch(ref branch1, ref branch2, null, false);
            return ret;
        }

        public bool selectWaterPipeBranch(ref List<Element> branchHot, ref List<Element> branchCold, ref List<Element> branchReturn)
        {
            bool ret = selectWaterPipeBranch(ref branchHot, ref branchCold, ref branchReturn, null);
            return ret;
        }

        public Reference selectReference(ObjectType objType)
        {
            UIDocument uiDoc = m_uiDocument;
            uiDoc.Selection.ClearSelection();
            Reference reference = null;
            CRevView.checkValidView(uiDoc);
            try
            {
                // Picks a single object of objType that passes the filter.
                reference = uiDoc.Selection.PickObject(objType, filter, statusBarTip);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
            uiDoc.Selection.ClearSelection();
            return reference;
        }

        public Reference selectReference()
        {
            Reference ret = selectReference(ObjectType.Element);
            return ret;
        }

        public List<Reference> selectReferences(ObjectType objType)
        {
            UIDocument uiDoc = m_uiDocument;
            uiDoc.Selection.ClearSelection();
            List<Reference> references = new List<Reference>();
            CRevView.checkValidView(uiDoc);
            try
            {
                IList<Reference> picked = uiDoc.Selection.PickObjects(objType, filter, statusBarTip);
                if (picked != null)
                {
                    references.AddRange(picked);
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
            uiDoc.Selection.ClearSelection();
            return references;
        }

        public List<Reference> selectReferences()
        {
            List<Reference> ret = selectReferences(ObjectType.Element);
            return ret;
        }

        /// <summary>
        /// Returns true every time, so the result carries no status.
        /// </summary>
        public static bool addToDocumentSelection(UIDocument uiDoc, List<Element> eList)
        {
            uiDoc.Selection.AddToSelection(eList);
            return true;
        }

        public static XYZ selectPoint(UIDocument uiDocument, ObjectSnapTypes snapTypes)
        {
            XYZ ret = selectPoint(uiDocument, snapTypes, null);
            return ret;
        }

        /// <summary>
        /// Unlike the reference pickers, this does not check the view and does not clear the
        /// selection after the pick.
        /// </summary>
        public static XYZ selectPoint(UIDocument uiDocument, string tipText)
        {
            uiDocument.Selection.ClearSelection();
            XYZ point = null;
            try
            {
                point = uiDocument.Selection.PickPoint(tipText);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
            return point;
        }

        public static PointAndDir selectPointAndDirection(UIDocument uiDocument, string pointTipText, string dirTipText)
        {
            PointAndDir ret = selectPointAndDirection(uiDocument, null, pointTipText, dirTipText);
            return ret;
        }

        /// <summary>
        /// Appends to the caller's list the pre-selected elements that pass filterElements. Entries
        /// already in the list stay. Nothing is added when the selection is empty.
        /// </summary>
        public void checkPreSelection(List<Element> elements)
        {
            UIDocument uiDoc = m_uiDocument;
            if (uiDoc.Selection.GetElementIds().Count != 0)
            {
                List<Element> selected = new List<Element>();
                foreach (Element element in uiDoc.Selection.SelectionElements(uiDoc.Document))
                {
                    selected.Add(element);
                }
                elements.AddRange(filter.filterElements(selected));
            }
        }

        /// <summary>
        /// Piping gets only pipe categories and ventilation only duct categories. Any other
        /// discipline, such as none, gets both with the generic tip. The picked element's kind then
        /// picks the route: duct parts go to selectDuctBranch, and everything else goes to
        /// pickPipeBranch with system 0.
        /// </summary>
        public List<Element> pickBranchDuctOrPipe(MagiQpdSrv.disciplineId discipline)
        {
            List<Element> branch = new List<Element>();
            string tip = CRevString.localStr(75614, "Select a fitting or an open pipe/duct");
            List<BuiltInCategory> categories = new List<BuiltInCategory>();
            if (discipline != MagiQpdSrv.disciplineId.piping)
            {
                categories.Add(BuiltInCategory.OST_DuctFitting);
                categories.Add(BuiltInCategory.OST_DuctCurves);
                categories.Add(BuiltInCategory.OST_FlexDuctCurves);
                if (discipline == MagiQpdSrv.disciplineId.ventilation)
                {
                    tip = CRevString.localStr(22538, "Select fitting or open duct");
                }
            }
            if (discipline != MagiQpdSrv.disciplineId.ventilation)
            {
                categories.Add(BuiltInCategory.OST_PipeFitting);
                categories.Add(BuiltInCategory.OST_PipeCurves);
                categories.Add(BuiltInCategory.OST_FlexPipeCurves);
                if (discipline == MagiQpdSrv.disciplineId.piping)
                {
                    tip = CRevString.localStr(22546, "Select fitting or open pipe");
                }
            }
            CRevElementFilter oldFilter = filter;
            filter = new CRevElementFilter(m_uiDocument.Document);
            filter.combineFilter(oldFilter);
            filter.addRule(new CRevCategoryFilterRule(categories));
            Element selected = selectElement(false, tip);
            filter = oldFilter;
            // A cancel or an empty pick gives an empty list, not null.
            if (selected == null)
            {
                return branch;
            }

            CRevElement revElement = new CRevElement(selected);
            if (revElement.isDuctPart())
            {
                branch = selectDuctBranch(selected);
            }
            else
            {
                int system = 0;
                branch = pickPipeBranch(ref system, false, selected);
            }
            return branch;
        }

        public List<Element> pickBranchDuctOrPipe()
        {
            List<Element> ret = pickBranchDuctOrPipe(MagiQpdSrv.disciplineId.none);
            return ret;
        }

        /// <summary>
        /// Returns the element only when exactly one element is pre-selected and it passes the
        /// filter. A selection of several elements is ignored and yields null.
        /// </summary>
        protected Element checkPreSelected(UIDocument activeDocument)
        {
            if (activeDocument.Selection.GetElementIds().Count == 1)
            {
                foreach (Element element in activeDocument.Selection.SelectionElements(activeDocument.Document))
                {
                    if (filter.AllowElement(element))
                    {
                        return element;
                    }
                }
            }
            return null;
        }

        protected List<Element> pickBranch(List<long> cats1, List<long> cats2, string tip1, string note1, string tip2)
        {
            List<Element> ret = pickBranch(cats1, cats2, tip1, note1, tip2, null);
            return ret;
        }

        protected List<Element> pickPipeBranch(ref int system, bool enoughInformation)
        {
            List<Element> ret = pickPipeBranch(ref system, enoughInformation, null);
            return ret;
        }

        protected List<Element> pickPipeBranch(ref int system)
        {
            List<Element> ret = pickPipeBranch(ref system, false);
            return ret;
        }

        /// <summary>
        /// A null list counts as enough data. When returnWaterSelectable is true and 8 is absent,
        /// the result is true only if 19 is absent. Otherwise it is false only when both 19 and 20
        /// are present. Example: {19, 20} with returnWaterSelectable false gives false, and {19}
        /// alone gives true.
        /// </summary>
        protected bool isEnoughDataForWaterPipeBranch(List<int> systems, bool returnWaterSelectable)
        {
            if (systems == null)
            {
                return true;
            }
            if (returnWaterSelectable && !systems.Contains(8))
            {
                return !systems.Contains(19);
            }
            return !(systems.Contains(19) && systems.Contains(20));
        }

        private static void cancelSelection()
        {
            CRevUtil.sendEscToRevit();
        }

        /// <summary>
        /// Sends Esc only when status is true, whereas cancelSelection always sends it.
        /// </summary>
        private static void endSelection(bool status)
        {
            if (status)
            {
                CRevUtil.sendEscToRevit();
            }
        }

        /// <summary>
        /// With disposing false nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                disposeFilter();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public enum CRevCurveSnapTypes
        {
            none = 0,
            midPoint = 1,
            endPoint = 2,
        }
    }
}
