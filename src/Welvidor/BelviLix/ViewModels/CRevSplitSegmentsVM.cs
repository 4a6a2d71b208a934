/*
 * Runs the split-segments dialog and moves data between Revit split options and the window's data
 * object. showDialog creates the window under the add-in's window handle. It then calls init to
 * attach the cut-length callback and messages, and dataIn to fill levels, one series list per
 * duct, pipe and cable tray category, and a discipline taken from the current selection. sm_doc
 * holds the document only while the dialog is open, so assignCutLengths can write cut lengths
 * inside its own transaction. When the user confirms, dataOut copies the choices for the selected
 * discipline back into the options.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.ViewModels
{
    internal partial class CRevSplitSegmentsVM
    {
        /// <summary>
        /// Set just before the dialog opens and cleared right after it closes, so assignCutLengths
        /// only has a document while the dialog is showing.
        /// </summary>
        protected static Document sm_doc = null;

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool showDialog(Document doc, CRevSplitOptions data)
        {
            SplitSegmentsWindow wnd = null;
            IntPtr extPtr = GalbeFenModule.activeAddIn.WindowHandle;
            // Copies the add-in's native window handle so the dialog can be created with the Revit
            // window as its owner.
            IntPtr windowHandle = new IntPtr(extPtr.ToPointer());

            wnd = new SplitSegmentsWindow(windowHandle);
            init(wnd.Data);
            dataIn(doc, data, wnd.Data);
            CRevSplitSegmentsVM.sm_doc = doc;
            using (Welvidor.WPFAPI.Views.Utils.WindowCloseGuard closeGuard = new Welvidor.WPFAPI.Views.Utils.WindowCloseGuard(wnd))
            {
                bool? dialogResult = wnd.ShowDialog();
                // Cleared before dataOut, since copying the options out does not need the
                // document.
                CRevSplitSegmentsVM.sm_doc = null;
                if (dialogResult != true)
                {
                    return false;
                }
                dataOut(doc, data, wnd.Data);
            }
            return true;
        }

        protected static void init(SplitSegmentsWindowData data)
        {
            // The handler is attached only when none is set, so it is never subscribed twice.
            if (data.AssignCutLengths == null)
            {
                data.AssignCutLengths += assignCutLengths; 
            }
            data.MsgInvalidNumber = CRevString.localStr(56630, "Invalid number.");
            data.MsgInvalidCutLength = CRevString.localStr(56634, "Invalid cut length (must be at least 100 mm).");
        }

        /// <summary>
        /// The dialog's choices for the chosen discipline become the split options.
        /// </summary>
        protected static void dataOut(Document doc, CRevSplitOptions data1, SplitSegmentsWindowData data2)
        {
            // The two range enums are matched case by case. A range value not listed leaves
            // data1.range at its previous value.
            switch (data2.Range)
            {
                case SplitSegmentsWindowData.RangeType.Project: data1.range = CRevSplitRange.Project; break;
                case SplitSegmentsWindowData.RangeType.SelectObjects: data1.range = CRevSplitRange.SelectObjects; break;
                case SplitSegmentsWindowData.RangeType.CurrentView: data1.range = CRevSplitRange.View; break;
                case SplitSegmentsWindowData.RangeType.SelectedObjects: data1.range = CRevSplitRange.Preselected; break;
                case SplitSegmentsWindowData.RangeType.Network: data1.range = CRevSplitRange.Network; break;
                case SplitSegmentsWindowData.RangeType.SelectedLevels: data1.range = CRevSplitRange.Levels; break;
            }
            data1.levelNames = new List<string>(data2.SelLevels);

            bool useConstLength;
            int constLength;
            if (data2.SelDiscipline == SplitSegmentsWindowData.Discipline.Ventilation)
            {
                data1.disciplineId = mrvDiscipline.disciplineId.mrvDiscHVAC;
                // The coupling modes are cast by numeric value, so the window enum and
                // CRevSplitMode must use the same numbering.
                data1.splitMode = (CRevSplitMode)data2.VentRoundCouplings;
                data1.splitModeRect = (CRevSplitMode)data2.VentRectCouplings;
                data1.tap_tolerance_mm = data2.VentToleranceBeforeTap;
                data1.end_tolerance_mm = data2.VentMinSplitLength;
                data1.adjustLastToStandardLength = data2.VentAdjustLastToStdLength;
                useConstLength = data2.VentUseConstLength;
                constLength = data2.VentConstLength;
            }
            else if (data2.SelDiscipline == SplitSegmentsWindowData.Discipline.Piping)
            {
                data1.disciplineId = mrvDiscipline.disciplineId.mrvDiscPLB;
                data1.splitMode = (CRevSplitMode)data2.PipeCouplings;
                // Piping and electrical use one coupling setting for both round and rectangular
                // segments. They do not set adjustLastToStandardLength, and electrical does not
                // set the tap tolerance, so those keep their earlier values.
                data1.splitModeRect = (CRevSplitMode)data2.PipeCouplings;
                data1.tap_tolerance_mm = data2.PipeToleranceBeforeTap;
                data1.end_tolerance_mm = data2.PipeMinSplitLength;
                useConstLength = data2.PipeUseConstLength;
                constLength = data2.PipeConstLength;
            }
            else
            {
                data1.disciplineId = mrvDiscipline.disciplineId.mrvDiscEle;
                data1.splitMode = (CRevSplitMode)data2.EleCouplings;
                data1.splitModeRect = (CRevSplitMode)data2.EleCouplings;
                data1.end_tolerance_mm = data2.EleMinSplitLength;
                useConstLength = data2.EleUseConstLength;
                constLength = data2.EleConstLength;
            }
            // Zero means no constant length. For example, a constant length of 6000 with the
            // option unticked is stored as 0.
            data1.constant_length_mm = useConstLength ? constLength : 0;
        }

        protected static void dataIn(Document doc, CRevSplitOptions data1, SplitSegmentsWindowData data2)
        {
            List<string> availLevels = null;
            List<Level> allLevels = null;
            Level level = null;
            List<SplitSegmentsWindowData.Series> list = null;
            CRevCurveElement curve = null;
            SplitSegmentsWindowData.Series series = null;

            level = null;
            list = null;
            curve = null;
            series = null;

            availLevels = new List<string>();
            allLevels = CRevDocument.get(doc).allLevels;
            // Levels that are null or have an empty name are left out of the level list.
            foreach (Level item in allLevels)
            {
                level = item;
                if (!(level != null))
                {
                    continue;
                }
                if (!(string.IsNullOrEmpty(level.Name)))
                {
                    availLevels.Add(level.Name);
                }
            }
            data2.AvailLevels = availLevels;

            list = null;
            // getSeriesList always builds a new list, so reusing one variable still gives each
            // discipline its own list.
            getSeriesList(doc, BuiltInCategory.OST_DuctCurves, ref list);
            data2.VentSeries = list;
            getSeriesList(doc, BuiltInCategory.OST_PipeCurves, ref list);
            data2.PipeSeries = list;
            getSeriesList(doc, BuiltInCategory.OST_CableTray, ref list);
            data2.EleSeries = list;

            bool selSeries = false;
            // The first selected duct, pipe or cable tray chooses the discipline and preselects
            // its series, provided its type yields valid properties.
            curve = getFirstSelectedCurve(doc);
            if (curve != null)
            {
                series = createSeries(curve.curveType);
                if (series != null)
                {
                    if (curve.isDuct())
                    {
                        data2.SelDiscipline = SplitSegmentsWindowData.Discipline.Ventilation;
                        data2.VentSelSeries = series;
                        selSeries = true;
                    }
                    else if (curve.isPipe())
                    {
                        data2.SelDiscipline = SplitSegmentsWindowData.Discipline.Piping;
                        data2.PipeSelSeries = series;
                        selSeries = true;
                    }
                    else if (curve.isCableTray())
                    {
                        data2.SelDiscipline = SplitSegmentsWindowData.Discipline.Electrical;
                        data2.EleSelSeries = series;
                        selSeries = true;
                    }
                }
            }
            if (selSeries == true)
            {
                data2.Range = SplitSegmentsWindowData.RangeType.SelectedObjects;
            }
            else if (data2.Range == SplitSegmentsWindowData.RangeType.SelectedObjects)
            {
                data2.Range = SplitSegmentsWindowData.RangeType.Project;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool getCurveProps(CRevCurveType curveType, ref string familyName, ref string typeName, ref Image image, ref List<string> cutLengths)
        {
            List<double> _segmentLengths = null;

            _segmentLengths = null;

            if (curveType == null)
            {
                return false;
            }
            if ((curveType.curveType == null) || string.IsNullOrEmpty(curveType.curveType.Name))
            {
                return false;
            }
            using (CElementParameters curveParams = new CElementParameters(curveType.curveType))
            {
                if (!(curveParams.tryGetValue(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM, ref familyName) && !string.IsNullOrEmpty(familyName)))
                {
                    return false;
                }
            }
            typeName = curveType.curveType.Name;
            Size imgSize = new Size(60, 60);
            // Preview images are fixed at 60 by 60 pixels.
            image = curveType.curveType.GetPreviewImage(imgSize);
            cutLengths = new List<string>();
            _segmentLengths = curveType.segmentLengths;
            if (_segmentLengths != null)
            {
                foreach (double length in _segmentLengths)
                {
                    // Cut lengths are truncated to whole numbers for display, e.g. 2999.9 becomes
                    // "2999".
                    cutLengths.Add(((int)length).ToString());
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null for types that getCurveProps rejects, so callers can skip them.
        /// </summary>
        protected static SplitSegmentsWindowData.Series createSeries(CRevCurveType curveType)
        {
            string family = null;
            string type = null;
            Image img = null;
            List<string> list = null;

            family = null;
            type = null;
            img = null;
            list = null;

            if (curveType == null)
            {
                return null;
            }

            family = null;
            type = null;
            img = null;
            list = null;

            if (!getCurveProps(curveType, ref family, ref type, ref img, ref list))
            {
                return null;
            }

            return new SplitSegmentsWindowData.Series(family, type, img, list, curveType);
        }

        /// <summary>
        /// Only curve types of the given category that produce a series are kept; rejected types
        /// are dropped.
        /// </summary>
        protected static void getSeriesList(Document doc, BuiltInCategory cat, ref List<SplitSegmentsWindowData.Series> serie)
        {
            CRevCurveType curveType = null;
            SplitSegmentsWindowData.Series _series = null;
            List<CRevCurveType> curveTypes = null;

            curveType = null;
            _series = null;

            serie = new List<SplitSegmentsWindowData.Series>();
            curveTypes = new List<CRevCurveType>(CRevCurveType.curveTypes(doc, cat));
            foreach (CRevCurveType item in curveTypes)
            {
                curveType = item;
                _series = createSeries(curveType);
                if (_series == null)
                {
                    continue;
                }
                serie.Add(_series);
            }
        }

        /// <summary>
        /// Window callback that stores new cut lengths on the curve type. A null list becomes
        /// empty, which clears the lengths. A null or non-CRevCurveType target throws
        /// ArgumentException.
        /// </summary>
        protected static void assignCutLengths(object target, List<double> cutLengths)
        {
            if (target == null)
            {
                throw new ArgumentException("target is null.");
            }
            if (cutLengths == null)
            {
                cutLengths = new List<double>();
            }
            CRevCurveType curveType = target as CRevCurveType;
            if (curveType == null)
            {
                throw new ArgumentException("target has invalid type.");
            }
            // The document change must happen inside a transaction, which is opened on sm_doc and
            // therefore needs the dialog to be open.
            using (Transaction trans = new Transaction(sm_doc, CRevString.localStr(56632, "Assign cut lengths")))
            {
                trans.Start();
                curveType.segmentLengths = cutLengths;
                trans.Commit();
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool haveSelection(Document doc)
        {
            ICollection<ElementId> sel = null;
            UIDocument uiDoc = null;

            sel = null;

            if (doc == null)
            {
                return false;
            }
            uiDoc = new UIDocument(doc);
            if (uiDoc.Selection == null)
            {
                return false;
            }
            sel = uiDoc.Selection.GetElementIds();
            if (sel == null)
            {
                return false;
            }
            if (sel.Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first selected element that is a duct, pipe or cable tray and converts to a
        /// CRevCurveElement; returns null otherwise.
        /// </summary>
        protected static CRevCurveElement getFirstSelectedCurve(Document doc)
        {
            List<Element> elements = null;
            Element element = null;
            CRevCurveElement curve = null;
            UIDocument uiDoc = null;
            CRevElement elem = null;

            element = null;
            elem = null;
            curve = null;

            if (!haveSelection(doc))
            {
                return null;
            }
            uiDoc = new UIDocument(doc);
            elements = uiDoc.Selection.SelectionElements(doc);
            foreach (Element item in elements)
            {
                element = item;
                if (element == null)
                {
                    continue;
                }

                elem = null;
                // The wrapper is disposed when the using block ends, including on the early return
                // of a found curve.
                using (CRevElement wrapped = new CRevElement(element))
                {
                    elem = wrapped;
                    if (!elem.isDuct() && !elem.isPipe() && !elem.isCableTray())
                    {
                        continue;
                    }
                    curve = CRevElementFactory.instance.createDetailedElement(element) as CRevCurveElement;
                    if (curve == null)
                    {
                        continue;
                    }
                    return curve;
                }
            }
            return null;
        }
    }
}
