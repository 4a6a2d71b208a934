using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SelvaLin
{
    public partial class RevitRubberPick
    {
        /// <summary>
        /// The model point under a screen point, on the sketch plane.
        /// </summary>
        protected static XYZ GetProjectPointOnSketchPlane(UIDocument uidoc, SketchPlane sketchPlane, System.Drawing.Point windowPos)
        {
            return GetProjectPointOnSketchPlane(uidoc, sketchPlane, GetModelPosFromWindowPos(uidoc, windowPos));
        }

        /// <summary>
        /// Moves a model point along the view direction onto the sketch plane; when the view looks
        /// along the plane, along the plane's normal.
        /// </summary>
        protected static XYZ GetProjectPointOnSketchPlane(UIDocument uidoc, SketchPlane sketchPlane, XYZ point)
        {
            Plane plane = sketchPlane.GetPlane();
            XYZ direction = uidoc.Document.ActiveView.ViewDirection;
            double along = plane.Normal.DotProduct(direction);
            if (Math.Abs(along) < 1e-9)
            {
                direction = plane.Normal;
                along = 1.0;
            }
            double distance = plane.Normal.DotProduct(point - plane.Origin) / along;
            return point - direction * distance;
        }
    }
}
