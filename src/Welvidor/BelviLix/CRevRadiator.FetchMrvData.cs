using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevRadiator
    {
        /// <summary>
        /// Takes the product's identity as other products do, and the radiator's size as
        /// DimensionData(length, height) in millimetres.
        /// </summary>
        public virtual unsafe bool fetchMrvData(CMrvProject* activePrj, CQpd.partClassId pcId, string familyId, string prId, string familyName, DimensionData dimensions)
        {
            if (!fetchMrvData(activePrj, pcId, familyId, prId, familyName))
                return false;
            if (dimensions != null)
            {
                m_length_mm = dimensions.Width;
                m_height_mm = dimensions.Height;
            }
            return true;
        }
    }
}
