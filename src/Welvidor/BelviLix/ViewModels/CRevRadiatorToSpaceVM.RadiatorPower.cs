using System;

namespace Welvidor.BelviLix.ViewModels
{
    internal partial class CRevRadiatorToSpaceVM
    {
        /// <summary>
        /// Gives every radiator its coil data and shares the design heating load among the enabled
        /// ones by window width, then refreshes the list.
        /// </summary>
        private void initRadiatorItems()
        {
            int totWidth = 0;
            foreach (CRevRadiatorItemVM item in m_radiatorItems)
            {
                if (item.heatingCoil == null)
                    item.initCoilData(supplySystemType, returnSystemType, roomTemperature);
                if (item.IsEnabled)
                    totWidth += item.windowWidth;
            }
            foreach (CRevRadiatorItemVM item in m_radiatorItems)
            {
                if (!item.IsEnabled)
                    continue;
                double heatPower = 0.0;
                if (0 < totWidth)
                    heatPower = ((double)item.windowWidth / totWidth) * designHeatingLoad.Value;
                item.heatingCoil.requiredPower.SetValueInternal(heatPower);
            }
            productItems?.Refresh();
        }

        /// <summary>
        /// Recalculates the enabled radiators, sums their power and sets the sum's share of the
        /// design heating load in percent.
        /// </summary>
        public void Refresh()
        {
            double sum = 0.0;
            foreach (CRevRadiatorItemVM item in (System.Collections.IEnumerable)productItems)
            {
                if (!item.IsEnabled)
                    continue;
                item.doCalculations();
                item.validateSize();
                if (item.heatingCoil != null)
                    sum += item.heatingCoil.calculatedPower.Value;
            }
            powerSum.Value = (int)Math.Round(sum);
            if ((0 < powerSum.Value) && (0 < designHeatingLoad.Value))
                powerSumPercentage.Value = Math.Round(((double)powerSum.Value / designHeatingLoad.Value) * 100.0, 1);
            else
                powerSumPercentage.SetValueInternal(0.0);
        }
    }
}
