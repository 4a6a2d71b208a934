using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace SelvaLin
{
    /// <summary>
    /// Lets the user pick only mechanical equipment family instances, the category the Generic
    /// AHU family places.
    /// </summary>
    public class GAHUFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            return elem is FamilyInstance && elem.Category?.Id.Value == (long)BuiltInCategory.OST_MechanicalEquipment;
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
}
