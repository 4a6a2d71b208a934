using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>
        /// The outer diameter (mm) of the type's size for a nominal size (mm), the next larger one
        /// when the nominal size is not listed (or the next smaller when allowed); false when none.
        /// </summary>
        public bool seekSizeByNominalSize(double nomSize, bool allowOneSizeSmaller, ref double diameter)
        {
            MEPSize size = seekMepSizeByNominalSize(nomSize, allowOneSizeSmaller);
            if (size == null)
                return false;
            diameter = UnitUtils.ConvertFromInternalUnits(size.OuterDiameter, UnitTypeId.Millimeters);
            return true;
        }
    }
}
