/*
 * Splits heating pipe systems into supply and return lists of WebAppSystem. The split follows the
 * platform string. Systems that are not heating systems, or that are of neither selected type, are
 * skipped.
 */
using BelviLix.Plugins;
using BelviLix.Plugins.MagiDefines;
using BelviLix.Plugins.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneNex.Connect.Common.Conversions
{
    public class WebAppHeatingSupplyAndReturnSystems
    {
        public List<WebAppSystem> SupplySystems { get; set; } = new List<WebAppSystem>();
        public List<WebAppSystem> ReturnSystems { get; set; } = new List<WebAppSystem>();

        public WebAppHeatingSupplyAndReturnSystems(List<BelviLixProjectSystem> systems, string platform)
        {
            EWA_SystemType supplyTypeId = EWA_SystemType.SystemType_GenericPipe_Supply;
            // Return systems are selected with the supply type unless the platform is Revit. On
            // other platforms the same supply-typed systems fill both lists.
            EWA_SystemType returnTypeId = EWA_SystemType.SystemType_GenericPipe_Supply;

            // This is an exact, case-sensitive match, and a null platform throws.
            if (platform.Equals("Revit"))
            {
                returnTypeId = EWA_SystemType.SystemType_GenericPipe_Return;
            }

            foreach (var heatingSupplySystem in systems.Where(system => system.PipeSystemType == PipeSystemType.Heating
            && system.SystemTypeID == supplyTypeId))
            {
                SupplySystems.Add(new WebAppSystem()
                {
                    SystemId = heatingSupplySystem.ID,
                    SystemName = heatingSupplySystem.Name,
                    Temperature = heatingSupplySystem.Temp1
                });
            }

            foreach (var heatingSupplySystem in systems.Where(system => system.PipeSystemType == PipeSystemType.Heating
            && system.SystemTypeID == returnTypeId))
            {
                // Revit return systems carry their own Temp1. On other platforms the return
                // temperature is read from the supply system's Temp2.
                var temp = ((platform.Equals("Revit")) ? heatingSupplySystem.Temp1 : heatingSupplySystem.Temp2);

                ReturnSystems.Add(new WebAppSystem()
                {
                    SystemId = heatingSupplySystem.ID,
                    SystemName = heatingSupplySystem.Name,
                    Temperature = temp
                });
            }
        }
    }
}
