using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevConduitType
    {
        /// <summary>
        /// The minimum bend radius (internal units) of the document's conduit size for the size:
        /// the smallest listed size not below its diameter; 0 when no conduit size fits.
        /// </summary>
        public double seekMinimumBendRadius(DimensionData size)
        {
            if (m_conduitSizes.Count == 0)
            {
                foreach (KeyValuePair<string, ConduitSizes> standard in ConduitSizeSettings.GetConduitSizeSettings(curveType.Document))
                    m_conduitSizes.AddRange(standard.Value);
            }
            double nominal = UnitUtils.ConvertToInternalUnits(size.Diameter, UnitTypeId.Millimeters);
            ConduitSize fit = m_conduitSizes.Where(s => s.NominalDiameter >= nominal - 1e-9).OrderBy(s => s.NominalDiameter).FirstOrDefault();
            return fit != null ? fit.BendRadius : 0.0;
        }
    }
}
