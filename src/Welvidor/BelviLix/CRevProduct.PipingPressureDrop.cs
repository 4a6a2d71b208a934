using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevProduct
    {
        /// <summary>
        /// When the user chose "Override piping pressure drop" (id 1002 of the update dialog's
        /// instance dataset choices), writes the nominal pressure drop of the product's heating
        /// and cooling coils (kPa) to the instance, as placement does. True when a value was written.
        /// </summary>
        protected unsafe bool updatePipingPressureDropParameters(CRevProductElement prElem, List<int> datasetParameterSelection)
        {
            if (prElem == null || datasetParameterSelection == null || !datasetParameterSelection.Contains(1002))
                return false;
            CRevPipeDevice device = this as CRevPipeDevice ?? (this as IRevHybridPipeDevice)?.pipingElement;
            if (device == null)
                return false;
            bool updated = false;
            if (device.coil != null && prElem.Parameters.paramExists(CSharedParamId.SP_HEATING_PRESSURE_DROP))
                updated |= prElem.Parameters.setValue(CSharedParamId.SP_HEATING_PRESSURE_DROP, device.coil->nominalPressureDrop(), UnitTypeId.Kilopascals);
            if (device.coolingCoil != null && prElem.Parameters.paramExists(CSharedParamId.SP_COOLING_PRESSURE_DROP))
                updated |= prElem.Parameters.setValue(CSharedParamId.SP_COOLING_PRESSURE_DROP, device.coolingCoil->nominalPressureDrop(), UnitTypeId.Kilopascals);
            return updated;
        }
    }
}
