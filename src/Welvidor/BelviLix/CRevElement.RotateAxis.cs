using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>
        /// Turns the element about the axis by the angle (radians, counterclockwise looking
        /// against the axis direction).
        /// </summary>
        public bool rotate(Line axis, double angle_rad)
        {
            ElementTransformUtils.RotateElement(OwnerDocument, element.Id, axis, angle_rad);
            return true;
        }
    }
}
