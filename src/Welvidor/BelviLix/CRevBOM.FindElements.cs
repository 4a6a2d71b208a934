/*
 * Collects the non-type elements of the given categories, dropping those that fail the optional
 * level-name and system-name filters.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static partial class CRevBOM
    {
        /// <summary>
        /// The model elements of the categories, kept to the named levels and systems when those
        /// lists are given (null or empty: all).
        /// </summary>
        public static List<Element> findElements(Document doc, List<BuiltInCategory> cats, List<string> levels, List<string> systems)
        {
            var elements = new FilteredElementCollector(doc).WherePasses(new ElementMulticategoryFilter(cats)).WhereElementIsNotElementType().ToElements();
            var result = new List<Element>();
            foreach (Element elem in elements)
            {
                // Level names must match exactly; when a level list is given, an element whose
                // LevelId resolves to no Level is dropped.
                if (levels != null && levels.Count > 0)
                {
                    Level level = doc.GetElement(elem.LevelId) as Level;
                    if (level == null || !levels.Contains(level.Name))
                        continue;
                }
                // The system name parameter's string is compared the same way: with systems
                // ["Supply 1"], an element lacking the parameter or named "Supply 2" is skipped.
                if (systems != null && systems.Count > 0)
                {
                    Parameter system = elem.get_Parameter(BuiltInParameter.RBS_SYSTEM_NAME_PARAM);
                    if (system == null || !systems.Contains(system.AsString()))
                        continue;
                }
                result.Add(elem);
            }
            return result;
        }
    }
}
