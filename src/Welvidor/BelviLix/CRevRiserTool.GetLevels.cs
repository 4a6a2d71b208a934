using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevRiserTool
    {
        /// <summary>
        /// The document's levels from the lowest up.
        /// </summary>
        private static List<Level> getLevels(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(level => level.Elevation).ToList();
        }
    }
}
