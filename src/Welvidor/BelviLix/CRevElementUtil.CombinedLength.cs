using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
    public partial class CRevElementUtil
    {
        /// <summary>
        /// True for types whose elements have a combined length the legends sum up: conduit
        /// types.
        /// </summary>
        public static bool isElementWithCombinedLength(ElementType type)
        {
            return type is ConduitType;
        }

        /// <summary>
        /// A value the add-in calculates for an element. The combined length of a conduit is the
        /// length of its curve, in metres; elements without a curve have 0.
        /// </summary>
        public static double getSpecialPropertyValue(Element element, CRvtProperty.Id propertyId)
        {
            if (propertyId != CRvtProperty.Id.ELEM_CONDUITS_SPECIAL_CALCULATED_COMBINED_LENGTH)
                return 0.0;
            LocationCurve location = element?.Location as LocationCurve;
            if (location?.Curve == null)
                return 0.0;
            return UnitUtils.ConvertFromInternalUnits(location.Curve.Length, UnitTypeId.Meters);
        }
    }
}
