/*
 * Sorts project systems into four ventilation lists by system type. Only the id and name are
 * copied, so Temperature stays 0 and, through WebAppSystem.ShouldSerializeTemperature, is left out
 * of the output.
 */
using BelviLix.Plugins;
using BelviLix.Plugins.MagiDefines;
using System.Collections.Generic;

namespace DalneNex.Connect.Common.Conversions
{
    public class WebAppVentilationSystems
    {
        public List<WebAppSystem> SupplySystems { get; set; } = new List<WebAppSystem>();
        public List<WebAppSystem> ExtractSystems { get; set; } = new List<WebAppSystem>();
        public List<WebAppSystem> OutdoorSupplySystems { get; set; } = new List<WebAppSystem>();
        public List<WebAppSystem> ExhaustSystems { get; set; } = new List<WebAppSystem>();

        public WebAppVentilationSystems(List<BelviLixProjectSystem> systems)
        {
            // The input order is kept within each list. Duplicate entries are added again, because
            // nothing is deduplicated.
            foreach(var projectSystem in systems)
            {
                // Any type other than these four cases matches no case, so heating or other
                // systems are dropped without error.
                switch (projectSystem.SystemTypeID)
                {
                    case EWA_SystemType.SystemType_Ventilation_Supply:
                        SupplySystems.Add(new WebAppSystem()
                        {
                            SystemId = projectSystem.ID,
                            SystemName = projectSystem.Name,
                        });
                        break;
                    case EWA_SystemType.SystemType_Ventilation_Extract:
                        ExtractSystems.Add(new WebAppSystem()
                        {
                            SystemId = projectSystem.ID,
                            SystemName = projectSystem.Name,
                        });
                        break;
                    case EWA_SystemType.SystemType_Ventilation_OutdoorSupply:
                        OutdoorSupplySystems.Add(new WebAppSystem()
                        {
                            SystemId = projectSystem.ID,
                            SystemName = projectSystem.Name,
                        });
                        break;
                    case EWA_SystemType.SystemType_Ventilation_Exhaust:
                        ExhaustSystems.Add(new WebAppSystem()
                        {
                            SystemId = projectSystem.ID,
                            SystemName = projectSystem.Name,
                        });
                        break;
                }
            }
        }
    }
}
