using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.BelviLix
{
    public partial class CRevBranchSelectionTools
    {
        /// <summary>Search radius (mm on the sheet) around a point.</summary>
        private const double SearchRadius_mm = 10.0;

        /// <summary>
        /// Lets the user pick the branches (one when pickSingle) on MEP curves of the accepted
        /// categories; preselected references are taken instead when given. Each pick is the
        /// element and the point where it was picked.
        /// </summary>
        private static IList<KeyValuePair<ElementId, XYZ>> SelectMultipleBranchesInternal(bool pickSingle, UIDocument uidoc, ISelectionFilter inMainFilter,
            IList<Reference> preselected, ISelectionFilter inBranchFilter, List<BuiltInCategory> acceptedCategories, string selectionText)
        {
            Initialize();
            UIDoc = uidoc;
            bPickSingle = pickSingle;
            allowedCategories = acceptedCategories;
            List<KeyValuePair<ElementId, XYZ>> picks = new List<KeyValuePair<ElementId, XYZ>>();
            try
            {
                ISelectionFilter filter = inBranchFilter ?? inMainFilter;
                IList<Reference> references = preselected;
                if (references == null)
                {
                    references = pickSingle
                        ? new List<Reference> { uidoc.Selection.PickObject(ObjectType.PointOnElement, filter, selectionText) }
                        : uidoc.Selection.PickObjects(ObjectType.PointOnElement, filter, selectionText);
                }
                foreach (Reference reference in references)
                {
                    if (reference != null)
                        picks.Add(new KeyValuePair<ElementId, XYZ>(reference.ElementId, reference.GlobalPoint));
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
            finally
            {
                removeArrow(uidoc);
                allowedCategories = null;
            }
            return picks;
        }

        /// <summary>
        /// Lets the user pick where the first branch's main segment is to go and finds, for every
        /// point on the branches' main segments moved (and turned by the copy's angle) the same
        /// way, the main segment there of the branch's system classification: its id and the
        /// point on it, or an invalid id and the moved point where none is.
        /// </summary>
        private static IList<KeyValuePair<ElementId, XYZ>> SelectMultipleMainSegmentsInternal(UIDocument uidoc, ISelectionFilter inMainFilter, IList<Reference> preselected,
            List<XYZ> pointsOnMainSegments, List<MEPSystemClassification> systemClassificationOfBranches, CopyBranchData copyBranchData)
        {
            Initialize();
            UIDoc = uidoc;
            allowedCategories = new List<BuiltInCategory> { BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_CableTray, BuiltInCategory.OST_Conduit };
            List<KeyValuePair<ElementId, XYZ>> result = new List<KeyValuePair<ElementId, XYZ>>();
            try
            {
                if (pointsOnMainSegments == null || pointsOnMainSegments.Count == 0)
                    return result;
                Reference target = preselected != null && preselected.Count > 0
                    ? preselected[0]
                    : uidoc.Selection.PickObject(ObjectType.PointOnElement, inMainFilter, CRevString.localStr(0, "Select main segment"));
                if (target == null)
                    return result;
                XYZ first = pointsOnMainSegments[0];
                Transform rotation = Transform.CreateRotation(XYZ.BasisZ, (copyBranchData != null ? copyBranchData.RotateAngle : 0.0) * Math.PI / 180);
                for (int i = 0; i < pointsOnMainSegments.Count; i++)
                {
                    XYZ moved = target.GlobalPoint + rotation.OfVector(pointsOnMainSegments[i] - first);
                    XYZ sp = null;
                    Element main = SearchMainElementByPos(uidoc, moved, allowedCategories, inMainFilter, false, ref sp);
                    MEPSystemClassification? wanted = systemClassificationOfBranches != null && i < systemClassificationOfBranches.Count ? systemClassificationOfBranches[i] : (MEPSystemClassification?)null;
                    if (main != null && (wanted == null || classificationOf(main) == wanted))
                        result.Add(new KeyValuePair<ElementId, XYZ>(main.Id, sp));
                    else
                        result.Add(new KeyValuePair<ElementId, XYZ>(ElementId.InvalidElementId, moved));
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
            finally
            {
                allowedCategories = null;
            }
            return result;
        }

        private static MEPSystemClassification? classificationOf(Element element)
        {
            MEPSystem system = (element as MEPCurve)?.MEPSystem;
            MEPSystemType type = system != null ? element.Document.GetElement(system.GetTypeId()) as MEPSystemType : null;
            return type?.SystemClassification;
        }

        /// <summary>
        /// The MEP curve of the categories nearest the point as seen in the active view (within
        /// the search radius at the view's scale), and the point on it nearest the given point.
        /// </summary>
        private static Element SearchNearbyElement(UIDocument uidoc, XYZ point, List<BuiltInCategory> categories, ref XYZ choicePoint)
        {
            View view = uidoc.Document.ActiveView;
            double radius = UnitUtils.ConvertToInternalUnits(SearchRadius_mm * view.Scale, UnitTypeId.Millimeters);
            XYZ viewDir = view.ViewDirection;
            Element nearest = null;
            double best = radius;
            foreach (Element e in curvesOf(uidoc.Document, categories))
            {
                XYZ onCurve = GetSegmentProjectPoint(e, point);
                if (onCurve == null)
                    continue;
                XYZ d = onCurve - point;
                double distance = (d - viewDir * d.DotProduct(viewDir)).GetLength();
                if (distance <= best)
                {
                    best = distance;
                    nearest = e;
                    choicePoint = onCurve;
                }
            }
            return nearest;
        }

        /// <summary>
        /// The MEP curve of the categories that the filter allows nearest the point (within the
        /// search radius; in plan only when ignoreElevation), and the point on it nearest the point.
        /// </summary>
        private static Element SearchMainElementByPos(UIDocument uidoc, XYZ point, List<BuiltInCategory> categories, ISelectionFilter filter, bool ignoreElevation, ref XYZ sp)
        {
            double radius = UnitUtils.ConvertToInternalUnits(SearchRadius_mm * uidoc.Document.ActiveView.Scale, UnitTypeId.Millimeters);
            Element nearest = null;
            double best = radius;
            foreach (Element e in curvesOf(uidoc.Document, categories))
            {
                if (filter != null && !filter.AllowElement(e))
                    continue;
                XYZ onCurve = GetSegmentProjectPoint(e, point);
                if (onCurve == null)
                    continue;
                XYZ d = onCurve - point;
                double distance = ignoreElevation ? new XYZ(d.X, d.Y, 0).GetLength() : d.GetLength();
                if (distance <= best)
                {
                    best = distance;
                    nearest = e;
                    sp = onCurve;
                }
            }
            return nearest;
        }

        private static IEnumerable<Element> curvesOf(Document doc, List<BuiltInCategory> categories)
        {
            IEnumerable<Element> curves = new FilteredElementCollector(doc).OfClass(typeof(MEPCurve)).WhereElementIsNotElementType().ToElements();
            if (categories == null || categories.Count == 0)
                return curves;
            return curves.Where(e => e.Category != null && categories.Contains((BuiltInCategory)e.Category.Id.IntegerValue));
        }

        /// <summary>
        /// Shows the branch direction at the point with an arrow (a direct shape of three lines)
        /// pointing along the curve toward its end nearer the point; the direction is kept for the
        /// pick. The previous arrow is removed.
        /// </summary>
        private static void CreateArrowForBranchDirection(UIDocument uidoc, MEPCurve curve, XYZ choicePoint)
        {
            Curve location = (curve.Location as LocationCurve)?.Curve;
            if (location == null || choicePoint == null)
                return;
            XYZ p0 = location.GetEndPoint(0);
            XYZ p1 = location.GetEndPoint(1);
            XYZ direction = (choicePoint.DistanceTo(p1) < choicePoint.DistanceTo(p0) ? p1 - p0 : p0 - p1).Normalize();
            if (curve.Id == snapMEPCurveId && snapArrowDirection != null && snapArrowDirection.IsAlmostEqualTo(direction))
                return;
            Document doc = uidoc.Document;
            double length = UnitUtils.ConvertToInternalUnits(SearchRadius_mm * doc.ActiveView.Scale, UnitTypeId.Millimeters);
            XYZ tip = choicePoint + direction * length;
            XYZ side = doc.ActiveView.ViewDirection.CrossProduct(direction).Normalize() * (length / 3);
            XYZ back = tip - direction * (length / 3);
            using (Transaction t = doc.IsModifiable ? null : new Transaction(doc, "Branch direction"))
            {
                t?.Start();
                ClearArrowData();
                arrowDirectShape = DirectShape.CreateElement(doc, new ElementId(BuiltInCategory.OST_GenericModel));
                arrowDirectShape.SetShape(new List<GeometryObject> { Line.CreateBound(choicePoint, tip), Line.CreateBound(back + side, tip), Line.CreateBound(back - side, tip) });
                t?.Commit();
            }
            snapMEPCurveId = curve.Id;
            snapArrowDirection = direction;
        }

        private static void removeArrow(UIDocument uidoc)
        {
            if (arrowDirectShape == null)
            {
                ClearArrowData();
                return;
            }
            Document doc = uidoc.Document;
            using (Transaction t = doc.IsModifiable ? null : new Transaction(doc, "Branch direction"))
            {
                t?.Start();
                ClearArrowData();
                t?.Commit();
            }
        }
    }
}
