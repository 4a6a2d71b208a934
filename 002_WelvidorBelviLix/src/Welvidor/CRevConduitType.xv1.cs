using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevConduitType
    {
        /// <summary>
        /// Bend radius of the smallest listed conduit size whose nominal diameter reaches the given
        /// size's diameter; 0 when no listed size does.
        /// </summary>
        public double seekMinimumBendRadius(DimensionData size)
        {
            ConduitSize found = null;
            foreach (ConduitSize s in m_conduitSizes)
            {
                if (s.NominalDiameter >= size.Diameter - 1e-9 && (found == null || s.NominalDiameter < found.NominalDiameter))
                    found = s;
            }
            return found != null ? found.BendRadius : 0.0;
        }
    }
}
