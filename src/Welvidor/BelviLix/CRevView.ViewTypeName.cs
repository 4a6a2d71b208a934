using System.Text.RegularExpressions;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevView
    {
        /// <summary>
        /// The view type's name in words ("FloorPlan" gives "Floor Plan"); null for a type that has
        /// no name of its own (Undefined, Internal).
        /// </summary>
        public static string getLocalizedViewTypeName(ViewType viewType)
        {
            if (viewType == ViewType.Undefined || viewType == ViewType.Internal)
                return null;
            return Regex.Replace(viewType.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
        }
    }
}
