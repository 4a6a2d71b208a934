using System.Collections.Generic;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevProduct
    {
        /// <summary>
        /// Updates the heating and cooling pressure drops of the element from its flows: the
        /// type's nominal pressure drop scaled by the square of the flow to nominal flow (unless the
        /// dataset parameter selection leaves the pressure drop out). True when one was written.
        /// </summary>
        protected bool updatePipingPressureDropParameters(CRevProductElement prElem, List<int> datasetParameterSelection)
        {
            bool updated = updatePressureDrop(prElem, CSharedParamId.SP_HEATING_FLOW, CSharedParamId.SP_HEATING_PRESSURE_DROP, datasetParameterSelection);
            updated |= updatePressureDrop(prElem, CSharedParamId.SP_COOLING_FLOW, CSharedParamId.SP_COOLING_PRESSURE_DROP, datasetParameterSelection);
            return updated;
        }

        private static bool updatePressureDrop(CRevProductElement prElem, CSharedParamId flowId, CSharedParamId pressureDropId, List<int> datasetParameterSelection)
        {
            if (datasetParameterSelection != null && datasetParameterSelection.Count > 0 && !datasetParameterSelection.Contains((int)pressureDropId))
                return false;
            double nominalFlow, nominalDp, flow;
            if (!prElem.TypeParameters.tryGetValue(flowId, out nominalFlow) || !prElem.TypeParameters.tryGetValue(pressureDropId, out nominalDp)
                || !prElem.Parameters.tryGetValue(flowId, out flow) || nominalFlow <= 0.0 || flow <= 0.0)
                return false;
            double ratio = flow / nominalFlow;
            prElem.Parameters.setValue(pressureDropId, nominalDp * ratio * ratio);
            return true;
        }
    }
}
