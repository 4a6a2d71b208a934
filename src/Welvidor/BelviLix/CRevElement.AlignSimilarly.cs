using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>
        /// Turns this point-placed element about the vertical through its location to the
        /// rotation of the other element, so that a similar product faces the same way.
        /// </summary>
        /// <returns>False when either element has no point location</returns>
        public virtual bool alignSimilarly(CRevElement otherElem)
        {
            LocationPoint location = element?.Location as LocationPoint;
            LocationPoint otherLocation = otherElem?.element?.Location as LocationPoint;
            if (location == null || otherLocation == null)
            {
                return false;
            }
            double angle = otherLocation.Rotation - location.Rotation;
            if (Math.Abs(angle) > 1.0e-9)
            {
                location.Rotate(Line.CreateBound(location.Point, location.Point + XYZ.BasisZ), angle);
            }
            return true;
        }
    }
}
