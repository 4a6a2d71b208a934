using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// The routing gizmo at the path's start point, drawn with direct shapes: the world X, Y and
    /// Z axes, the local up, right and forward axes (forward along the start, up vertical) and a
    /// quarter arc on each world plane. A picked axis keeps the path on its line, a picked arc in
    /// its plane. Its size follows ScaleCoefficient (1 m axes at 1).
    /// </summary>
    public class ThreeDRoutingCoordinateSystem
    {
        private const double AxisLength = 1000.0 / 304.8;

        public ThreeDRoutingCoordinateSystem(Document doc, XYZ origin, XYZ forward, RoutingStartFrom startFrom)
        {
            Document = doc;
            Origin = origin;
            XYZ flat = new XYZ(forward.X, forward.Y, 0.0);
            Forward = flat.GetLength() > 1e-9 ? flat.Normalize() : XYZ.BasisY;
            Up = XYZ.BasisZ;
            Right = Forward.CrossProduct(Up).Normalize();
            RoutingPathStartFrom = startFrom;
        }

        /// <summary>The gizmo's size factor, changed by the + and - keys within 0.05 to 20.</summary>
        public static double ScaleCoefficient { get; set; } = 1.0;

        public Document Document { get; }
        public XYZ Origin { get; }
        public XYZ Forward { get; }
        public XYZ Right { get; }
        public XYZ Up { get; }
        public RoutingStartFrom RoutingPathStartFrom { get; }

        public ElementId XAxisIdOfWorldCoordinate { get; private set; } = ElementId.InvalidElementId;
        public ElementId YAxisIdOfWorldCoordinate { get; private set; } = ElementId.InvalidElementId;
        public ElementId ZAxisIdOfWorldCoordinate { get; private set; } = ElementId.InvalidElementId;
        public ElementId UpAxisIdOfLocalCoordinate { get; private set; } = ElementId.InvalidElementId;
        public ElementId RightAxisIdOfLocalCoordinate { get; private set; } = ElementId.InvalidElementId;
        public ElementId ForwardAxisIdOfLocalCoordinate { get; private set; } = ElementId.InvalidElementId;
        public ElementId ArcIdOnXOYCoordinatePlane { get; private set; } = ElementId.InvalidElementId;
        public ElementId ArcIdOnYOZCoordinatePlane { get; private set; } = ElementId.InvalidElementId;
        public ElementId ArcIdOnXOZCoordinatePlane { get; private set; } = ElementId.InvalidElementId;

        /// <summary>Every gizmo element, the forward axis first.</summary>
        public List<ElementId> AllElementIds { get; } = new List<ElementId>();

        public ElementId SelectedAxisOrArcId { get; set; } = ElementId.InvalidElementId;

        /// <summary>Draws the gizmo in the given category (needs an open transaction).</summary>
        public void CreateCoordinateByDirectShape(BuiltInCategory category)
        {
            double length = AxisLength * ScaleCoefficient;
            ElementId add(GeometryObject shape)
            {
                DirectShape ds = DirectShape.CreateElement(Document, new ElementId(category));
                ds.SetShape(new List<GeometryObject> { shape });
                AllElementIds.Add(ds.Id);
                return ds.Id;
            }
            ElementId axis(XYZ direction) => add(Line.CreateBound(Origin, Origin + direction * length));
            ElementId arc(XYZ x, XYZ y) => add(Arc.Create(Origin, length / 2.0, 0.0, Math.PI / 2.0, x, y));

            ForwardAxisIdOfLocalCoordinate = axis(Forward);
            RightAxisIdOfLocalCoordinate = axis(Right);
            UpAxisIdOfLocalCoordinate = axis(Up);
            XAxisIdOfWorldCoordinate = axis(XYZ.BasisX);
            YAxisIdOfWorldCoordinate = axis(XYZ.BasisY);
            ZAxisIdOfWorldCoordinate = axis(XYZ.BasisZ);
            ArcIdOnXOYCoordinatePlane = arc(XYZ.BasisX, XYZ.BasisY);
            ArcIdOnYOZCoordinatePlane = arc(XYZ.BasisY, XYZ.BasisZ);
            ArcIdOnXOZCoordinatePlane = arc(XYZ.BasisX, XYZ.BasisZ);
        }

        /// <summary>Removes the gizmo from the model (needs an open transaction).</summary>
        public void DeleteAllElements()
        {
            if (AllElementIds.Count > 0)
                Document.Delete(AllElementIds);
            AllElementIds.Clear();
        }

        /// <summary>The direction of a gizmo axis, or null when the id is not an axis.</summary>
        public XYZ AxisDirection(ElementId id)
        {
            if (id == ForwardAxisIdOfLocalCoordinate) return Forward;
            if (id == RightAxisIdOfLocalCoordinate) return Right;
            if (id == UpAxisIdOfLocalCoordinate) return Up;
            if (id == XAxisIdOfWorldCoordinate) return XYZ.BasisX;
            if (id == YAxisIdOfWorldCoordinate) return XYZ.BasisY;
            if (id == ZAxisIdOfWorldCoordinate) return XYZ.BasisZ;
            return null;
        }

        /// <summary>The normal of a gizmo arc's plane, or null when the id is not an arc.</summary>
        public XYZ ArcNormal(ElementId id)
        {
            if (id == ArcIdOnXOYCoordinatePlane) return XYZ.BasisZ;
            if (id == ArcIdOnYOZCoordinatePlane) return XYZ.BasisX;
            if (id == ArcIdOnXOZCoordinatePlane) return XYZ.BasisY;
            return null;
        }
    }
}
