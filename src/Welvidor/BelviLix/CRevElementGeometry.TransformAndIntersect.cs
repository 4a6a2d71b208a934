using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElementGeometry
    {
        /// <summary>The faces of the geometry brought into place with the transform (none: as it is).</summary>
        protected List<Face> fetchFaces(GeometryObject gObject, Transform transform)
        {
            return fetchFaces(placed(gObject, transform));
        }

        /// <summary>Collects the geometry brought into place with the transform; false when there is none.</summary>
        protected bool fetchGeometries(GeometryObject gObject, Transform transform)
        {
            if (gObject == null)
                return false;
            fetchGeometries(placed(gObject, transform));
            return true;
        }

        /// <summary>True when a solid of this element and a solid of the other element share volume.</summary>
        public bool elementIntersects(Element element, Options options)
        {
            List<Solid> own = getGeometrySolids(options);
            List<Solid> others = new CRevElementGeometry(element, false).getGeometrySolids(options);
            foreach (Solid a in own)
            {
                foreach (Solid b in others)
                {
                    Solid common = BooleanOperationsUtils.ExecuteBooleanOperation(a, b, BooleanOperationsType.Intersect);
                    if (common != null && common.Volume > 0.0)
                        return true;
                }
            }
            return false;
        }

        private static GeometryObject placed(GeometryObject gObject, Transform transform)
        {
            return transform != null && !transform.IsIdentity && gObject is GeometryElement element ? element.GetTransformed(transform) : gObject;
        }
    }
}
