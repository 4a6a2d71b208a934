using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace NorroVan
{
    /// <summary>
    /// Document queries of the NorroVan dialogs.
    /// </summary>
    public static class RevitCommon
    {
        /// <summary>
        /// The widths and heights of the document's rectangular ducts, in millimetres, sorted.
        /// </summary>
        public static List<double> GetAllRectDuctSizes(Document doc)
        {
            return Ducts(doc).Where(d => d.Diameter <= 0)
                .SelectMany(d => new[] { d.Width, d.Height })
                .Select(ToMillimeters).Where(s => s > 0).Distinct().OrderBy(s => s).ToList();
        }

        /// <summary>
        /// The diameters of the document's round ducts, in millimetres, sorted.
        /// </summary>
        public static List<double> GetAllRoundDuctSizes(Document doc)
        {
            return Ducts(doc).Select(d => d.Diameter)
                .Select(ToMillimeters).Where(s => s > 0).Distinct().OrderBy(s => s).ToList();
        }

        private static IEnumerable<Duct> Ducts(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(Duct)).Cast<Duct>();
        }

        private static double ToMillimeters(double feet)
        {
            return System.Math.Round(UnitUtils.ConvertFromInternalUnits(feet, UnitTypeId.Millimeters), 4);
        }
    }
}
