/*
 * Builds geometry for a user symbol into a CGmModel through an CRevGmModelBuilder. Revit faces are
 * split into edge loops, transformed and added either as filled shapes or as projected curves.
 * Nested loops that make a circular pair become one ring-shaped circular face, and lone loops
 * become separate shapes. Curve and material checks decide whether any non-annotation geometry was
 * seen and whether a face counts as filled. The active view scale is used unless an
 * element-specific view is in use, in which case the scale is 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevMcsUserSymbol
    {
        /// <summary>
        /// Set by addCurves once any curve without the generic-annotation graphics style is added;
        /// it is never cleared there.
        /// </summary>
        private bool m_hasNonAnnotativeElems;

        private Autodesk.Revit.ApplicationServices.Application m_revit;

        private Autodesk.Revit.DB.Document m_doc;

        /// <summary>
        /// Unmanaged pointer to a CGmModel, the same type that buildGmModel takes.
        /// </summary>
        private unsafe CGmModel* m_gm;

        private FamilyInstance m_instance;

        private CRevGmModelBuilder m_gmModelBuilder;

        /// <summary>
        /// When true, getActiveViewScale returns 1 instead of the active view's scale.
        /// </summary>
        private bool m_useElementSpecificView;

        public unsafe static void buildGmModel(CGmModel* gm, Autodesk.Revit.ApplicationServices.Application revitApp, Autodesk.Revit.DB.Document doc, CRevUCSSymbolData userData)
        {
            // Forwards to the overload with false as its last argument.
            buildGmModel(gm, revitApp, doc, userData, false);
        }

        /// <summary>
        /// Each loop is checked against every other loop by axis-aligned bounding boxes. A loop is
        /// kept as a separate shape only if no other box contains it or lies inside it. Two nested
        /// loops that isCircularFace accepts, and that have not been used yet, become one circular
        /// face. For example, with radii 2 and 1, the radius-2 arc is passed first. Nested loops
        /// that are not such a pair produce nothing here.
        /// </summary>
        private void addShapes(List<List<Curve>> curveListList, PlanarFace face)
        {
            List<List<Curve>> separateShapes = new List<List<Curve>>();
            List<int> circularIndices = new List<int>();
            for (int i = 0; i < curveListList.Count; i++)
            {
                bool nested = false;
                BoundingBoxXYZ boundingBox = CRevElementGeometry.boundingBoxByFacesAndCurves(null, curveListList[i]);
                for (int j = 0; j < curveListList.Count; j++)
                {
                    if (i != j)
                    {
                        BoundingBoxXYZ otherBox = CRevElementGeometry.boundingBoxByFacesAndCurves(null, curveListList[j]);
                        if (boundingBox.Min.X <= otherBox.Min.X && boundingBox.Min.Y <= otherBox.Min.Y && boundingBox.Min.Z <= otherBox.Min.Z && boundingBox.Max.X >= otherBox.Max.X && boundingBox.Max.Y >= otherBox.Max.Y && boundingBox.Max.Z >= otherBox.Max.Z)
                        {
                            nested = true;
                        }
                        else if (boundingBox.Min.X >= otherBox.Min.X && boundingBox.Min.Y >= otherBox.Min.Y && boundingBox.Min.Z >= otherBox.Min.Z && boundingBox.Max.X <= otherBox.Max.X && boundingBox.Max.Y <= otherBox.Max.Y && boundingBox.Max.Z <= otherBox.Max.Z)
                        {
                            nested = true;
                        }
                        if (nested)
                        {
                            List<List<Curve>> pair = new List<List<Curve>>();
                            pair.Add(curveListList[i]);
                            pair.Add(curveListList[j]);
                            if (CRevGmModelBuilder.isCircularFace(pair) && !circularIndices.Contains(i) && !circularIndices.Contains(j))
                            {
                                circularIndices.Add(i);
                                circularIndices.Add(j);
                                Arc arc = (Arc)curveListList[i][0];
                                Arc otherArc = (Arc)curveListList[j][0];
                                // Bound arcs are replaced by full circles from 0 to 2π with the
                                // same centre, radius and axes, so the circular face is closed.
                                if (arc.IsBound)
                                {
                                    arc = Arc.Create(arc.Center, arc.Radius, 0.0, Math.PI * 2.0, arc.XDirection, arc.YDirection);
                                }
                                if (otherArc.IsBound)
                                {
                                    otherArc = Arc.Create(otherArc.Center, otherArc.Radius, 0.0, Math.PI * 2.0, otherArc.XDirection, otherArc.YDirection);
                                }
                                if (arc.Radius > otherArc.Radius)
                                {
                                    m_gmModelBuilder.addCircularFace(arc, otherArc);
                                }
                                else
                                {
                                    m_gmModelBuilder.addCircularFace(otherArc, arc);
                                }
                            }
                        }
                    }
                }
                if (!nested)
                {
                    separateShapes.Add(curveListList[i]);
                }
            }
            foreach (List<Curve> item in separateShapes)
            {
                addShape(item, face);
            }
        }

        /// <summary>
        /// Point locations give their point, lines their start point, and arcs or elliptic arcs
        /// their centre; any other location gives the origin.
        /// </summary>
        private static XYZ getLocation(FamilyInstance element)
        {
            XYZ point = null;
            Location location = element.Location;
            if (location is LocationPoint)
            {
                LocationPoint locationPoint = (LocationPoint)location;
                point = locationPoint.Point;
            }
            else if (location is LocationCurve)
            {
                LocationCurve locationCurve = (LocationCurve)location;
                if (CRevGeomUtils.isLine(locationCurve.Curve))
                {
                    point = locationCurve.Curve.GetEndPoint(0);
                }
                else if (CRevGeomUtils.isArc(locationCurve.Curve))
                {
                    Arc arc = (Arc)locationCurve.Curve;
                    point = arc.Center;
                }
                else if (CRevGeomUtils.isEllipticArc(locationCurve.Curve))
                {
                    Ellipse ellipse = (Ellipse)locationCurve.Curve;
                    point = ellipse.Center;
                }
                else
                {
                    point = XYZ.Zero;
                }
            }
            else
            {
                point = XYZ.Zero;
            }
            return point;
        }

        private void addAsFilledShape(PlanarFace face, Transform transform)
        {
            List<List<Curve>> list = new List<List<Curve>>();
            foreach (EdgeArray edgeArray in face.EdgeLoops)
            {
                List<Curve> loop = new List<Curve>();
                foreach (Edge edge in edgeArray)
                {
                    loop.Add(edge.AsCurve().CreateTransformed(transform));
                }
                list.Add(loop);
            }
            // A single loop is a plain shape; several loops go through addShapes so that nested
            // and circular loops can be detected.
            if (list.Count == 1)
            {
                addShape(list[0], face);
            }
            else
            {
                addShapes(list, face);
            }
        }

        private void addAsCurves(PlanarFace face, Transform transform)
        {
            foreach (EdgeArray edgeArray in face.EdgeLoops)
            {
                foreach (Edge edge in edgeArray)
                {
                    addCurveWithProjection(edge.AsCurve().CreateTransformed(transform));
                }
            }
            GC.KeepAlive(this);
        }

        private void addCurves(List<Curve> curves, Transform transform)
        {
            foreach (Curve curve in curves)
            {
                // Annotation status is read from the untransformed curve's graphics style, because
                // CreateTransformed produces a new curve.
                if (!hasNonAnnotativeElems && !isAnnotativeCurve(curve))
                {
                    hasNonAnnotativeElems = true;
                }
                addCurveWithProjection(curve.CreateTransformed(transform));
            }
            GC.KeepAlive(this);
        }

        private void addConnectionPoint(CRevQmdConnectionPoint connectionPoint, Transform transform)
        {
            // Only the origin is moved by the transform; direction and normal are passed on
            // unchanged.
            m_gmModelBuilder.addConnectionPoint(connectionPoint.id, transform.OfPoint(connectionPoint.origin), connectionPoint.direction, connectionPoint.normal);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Picks the first point, then the first later point more than 0.3 away from it, then the
        /// first point after that more than 0.3 from both. The result is the unit vector of
        /// (first−second)×(third−second). If no such third point exists, the result is null. For
        /// example, (0,0,0), (1,0,0) and (0,1,0) give (0,0,−1).
        /// </summary>
        private XYZ calculateNormal(IList<XYZ> points)
        {
            double tolerance = 0.3;
            XYZ first = points[0];
            XYZ second = null;
            XYZ third = null;
            foreach (XYZ point in points)
            {
                if (!CRevGeomUtils.isAlmostEqualPoint(first, point, tolerance))
                {
                    if ((object)second == null)
                    {
                        second = point;
                        continue;
                    }
                    if (!CRevGeomUtils.isAlmostEqualPoint(second, point, tolerance) && (object)third == null)
                    {
                        third = point;
                        break;
                    }
                }
            }
            if ((object)second != null && (object)third != null)
            {
                XYZ normal = (first - second).CrossProduct(third - second).Normalize();
                GC.KeepAlive(this);
                return normal;
            }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// The result becomes false at the first face with no material id, or whose material has no
        /// foreground pattern element. Otherwise it stays true, because the solid-black branch only
        /// ANDs with a flag that is always true.
        /// </summary>
        private bool isShapeFilled(Solid solid)
        {
            bool solidFill = true;
            bool filled = true;
            foreach (Face face in solid.Faces)
            {
                ElementId elementId = face.MaterialElementId;
                if (elementId == ElementId.InvalidElementId)
                {
                    filled = false;
                    break;
                }
                Material material = (Material)m_doc.GetElement(elementId);
                FillPatternElement fillPatternElement = (FillPatternElement)m_doc.GetElement(material.SurfaceForegroundPatternId);
                if (fillPatternElement == null)
                {
                    filled = false;
                    break;
                }
                FillPattern fillPattern = fillPatternElement.GetFillPattern();
                if (fillPattern.IsSolidFill && material.SurfaceForegroundPatternColor.Equals(new Color(0, 0, 0)))
                {
                    filled = filled && solidFill;
                }
            }
            GC.KeepAlive(this);
            return filled;
        }

        /// <summary>
        /// Only generic-model elements in Architectural or Coordination views can be filled; the
        /// pattern check after that never changes the result and is skipped when the material or
        /// pattern is missing.
        /// </summary>
        private bool isShapeFilled(ElementId categoryId, ElementId materialId)
        {
            bool result = false;
            Autodesk.Revit.DB.View activeView = m_doc.ActiveView;
            ViewDiscipline discipline = activeView.Discipline;
            if (Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(categoryId) == BuiltInCategory.OST_GenericModel)
            {
                result = discipline == ViewDiscipline.Architectural || discipline == ViewDiscipline.Coordination;
            }
            else
            {
                result = false;
            }
            Material material = (Material)m_doc.GetElement(materialId);
            // Lookups are chained null-safely, so a missing material or pattern just skips the
            // pattern test.
            FillPatternElement fillPatternElement = material == null ? null : (FillPatternElement)m_doc.GetElement(material.SurfaceForegroundPatternId);
            FillPattern fillPattern = fillPatternElement == null ? null : fillPatternElement.GetFillPattern();
            if (fillPattern != null && fillPattern.IsSolidFill && material.SurfaceForegroundPatternColor.Equals(new Color(0, 0, 0)) && result)
            {
                result = true;
            }
            GC.KeepAlive(this);
            return result;
        }

        private bool hasNonAnnotativeElems
        {
            get
            {
                bool hasNonAnnotative = m_hasNonAnnotativeElems;
                return hasNonAnnotative;
            }
            set
            {
                m_hasNonAnnotativeElems = value;
            }
        }

        /// <summary>
        /// Sets view to the element's owner view and returns true only when OwnerViewId resolves to
        /// an element; otherwise view is left untouched.
        /// </summary>
        private bool getElementSpecificView(Element element, ref Autodesk.Revit.DB.View view)
        {
            Element element2 = null;
            ElementId elementId = null;
            elementId = element.OwnerViewId;
            if (elementId != null)
            {
                element2 = element.Document.GetElement(elementId);
                if (element2 != null)
                {
                    view = (Autodesk.Revit.DB.View)element2;
                    GC.KeepAlive(this);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the curve's graphics style exists, has a category, and that
        /// category is OST_GenericAnnotation. An invalid style id or a missing style or category
        /// counts as not annotative.
        /// </summary>
        private bool isAnnotativeCurve(Curve cv)
        {
            GraphicsStyle graphicsStyle = null;
            ElementId elementId = null;
            elementId = cv.GraphicsStyleId;
            if (elementId == ElementId.InvalidElementId)
            {
                GC.KeepAlive(this);
                return false;
            }
            graphicsStyle = (GraphicsStyle)m_doc.GetElement(elementId);
            if (graphicsStyle == null)
            {
                GC.KeepAlive(this);
                return false;
            }
            if (graphicsStyle.GraphicsStyleCategory == null)
            {
                GC.KeepAlive(this);
                return false;
            }
            if (Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(graphicsStyle.GraphicsStyleCategory.Id) == BuiltInCategory.OST_GenericAnnotation)
            {
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 1 when an element-specific view is used, when there is no document, or when
        /// there is no active view. Otherwise it returns the active view's Scale, for example 100
        /// for a 1:100 view.
        /// </summary>
        private int getActiveViewScale()
        {
            if (m_useElementSpecificView)
            {
                return 1;
            }
            if (m_doc == null)
            {
                return 1;
            }
            if (m_doc.ActiveView == null)
            {
                GC.KeepAlive(this);
                return 1;
            }
            int scale = m_doc.ActiveView.Scale;
            GC.KeepAlive(this);
            return scale;
        }
    }
}
