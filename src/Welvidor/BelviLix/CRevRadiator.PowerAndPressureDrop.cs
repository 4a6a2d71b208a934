using System;

namespace Welvidor.BelviLix
{
    public partial class CRevRadiator
    {
        /// <summary>Radiator exponent of the heat output law (EN 442), the same for every panel radiator.</summary>
        private const double RadiatorExponent = 1.3;

        /// <summary>
        /// Heat output [W] at the given supply, return and room temperatures [°C]: the rated output
        /// scaled by the ratio of the logarithmic mean temperature differences to the power of the
        /// radiator exponent. 0 when a temperature difference is not positive.
        /// </summary>
        public double calculatePower(double supplyT_C, double returnT_C, double roomT_C)
        {
            double dT = logMeanTemperatureDifference(supplyT_C, returnT_C, roomT_C);
            double dTRated = logMeanTemperatureDifference(m_liquidInletT_C, m_liquidOutletT_C, m_roomTemperature_C);
            if (dT <= 0.0 || dTRated <= 0.0)
                return 0.0;
            return m_heatingCapacity_W * Math.Pow(dT / dTRated, RadiatorExponent);
        }

        /// <summary>
        /// Pressure drop [Pa] at the given flow [l/s]: the coil's rated pressure drop at the rated
        /// flow, growing with the square of the flow. The rated value when no rated flow is known.
        /// </summary>
        public unsafe double calculateDpTot(double flow_ls, bool isCooling)
        {
            double dpRated = coil != null ? CoilNative.getPressureDrop(coil) : 0.0;
            double ratedFlow_ls = m_qv_lh / 3600.0;
            if (ratedFlow_ls <= 0.0)
                return dpRated;
            double ratio = flow_ls / ratedFlow_ls;
            return dpRated * ratio * ratio;
        }

        private static double logMeanTemperatureDifference(double supplyT_C, double returnT_C, double roomT_C)
        {
            double dIn = supplyT_C - roomT_C;
            double dOut = returnT_C - roomT_C;
            if (dIn <= 0.0 || dOut <= 0.0)
                return 0.0;
            if (Math.Abs(dIn - dOut) < 1e-9)
                return dIn;
            return (dIn - dOut) / Math.Log(dIn / dOut);
        }
    }
}
