/*
 * Wraps the system lists and a room temperature in anonymous objects keyed id1 and id0. The
 * heating and ventilation constructors do the per-system conversion.
 */
using System.Collections.Generic;
using BelviLix.Plugins;

namespace DalneNex.Connect.Common.Conversions
{
    public static class Conversions
    {
        public static object VentilationSystems(List<BelviLixProjectSystem> systems)
        {
            return new { id1 = new WebAppVentilationSystems(systems) };
        }

        public static object PipingHeatingSystems(List<BelviLixProjectSystem> systems, string platform)
        {
            var webAppHeatingSupplyAndReturnSystems = new WebAppHeatingSupplyAndReturnSystems(systems, platform);
            return new { id1 = webAppHeatingSupplyAndReturnSystems };
        }

        public static object ProjectPipingHeatingRadiator(double roomTemp)
        {
            // Nests roomTemp three levels deep as id1.id0.id0.
            return new { id1 = new { id0 = new { id0 = roomTemp } } };
        }
    }
}
