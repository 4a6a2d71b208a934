using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>How instances of the family are hosted, from the family's hosting parameter.</summary>
        public static FamilyHostingBehavior familyHostingBehaviour(Family family)
        {
            Parameter parameter = family.get_Parameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR);
            return parameter != null && parameter.HasValue ? (FamilyHostingBehavior)parameter.AsInteger() : FamilyHostingBehavior.NotHosted;
        }
        /// <summary>The element's bounding box in millimetres (model box, no view); false when it has none.</summary>
        public bool getGmBoundingBox(ref XYZ min_mm, ref XYZ max_mm)
        {
            BoundingBoxXYZ box = element?.get_BoundingBox(null);
            if (box == null)
                return false;
            min_mm = box.Min * 304.8;
            max_mm = box.Max * 304.8;
            return true;
        }
    }
}
