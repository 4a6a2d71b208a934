using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor
{
namespace BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>
        /// Wraps a duct, pipe, conduit or cable tray type.
        /// </summary>
        public CRevCurveType(MEPCurveType curveType)
        {
            m_curveType = curveType;
        }

        /// <summary>
        /// The curve types of a category in the document, in collector order.
        /// </summary>
        public static List<CRevCurveType> curveTypes(Document doc, BuiltInCategory category)
        {
            return new FilteredElementCollector(doc).WhereElementIsElementType().OfCategory(category)
                .OfType<MEPCurveType>().Select(type => new CRevCurveType(type)).ToList();
        }

        /// <summary>
        /// The curve types of the categories in the document, category by category.
        /// </summary>
        public static List<CRevCurveType> curveTypes(Document doc, List<BuiltInCategory> categories)
        {
            return categories.SelectMany(category => curveTypes(doc, category)).ToList();
        }
    }
}
}
