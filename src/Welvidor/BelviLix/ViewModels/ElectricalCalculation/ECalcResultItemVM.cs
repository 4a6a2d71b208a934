using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    /// <summary>
    /// ViewModel of one line of the calculation result list, filtered by criticality and type.
    /// </summary>
    internal class ECalcResultItemVM : VMBase
    {
        public string Criticality { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public string Type { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }
    }
}
