using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV.Elements
{
    partial class CSolidElement
    {
        /// <summary>
        /// The instance's own coordinate system in the GUI document's space, origin in mm; null
        /// for an element that is no family instance.
        /// </summary>
        protected virtual CCoordinateSystem getPosition_mm()
        {
            FamilyInstance instance = element?.element as FamilyInstance;
            if (instance == null)
            {
                return null;
            }
            Transform t = instance.GetTransform();
            if (transform != null)
            {
                t = transform.Multiply(t);
            }
            return new CCoordinateSystem(CUtils.XYZ_ft2mm(t.Origin), t.BasisX, t.BasisY, t.BasisZ);
        }
    }
}
