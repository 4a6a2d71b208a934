using System.Collections.Generic;
using Welvidor.BelviLix.Electrical.Ecodial;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    /// <summary>
    /// A view model that holds Ecodial calculation properties: the project or a network element,
    /// with the hosts below it.
    /// </summary>
    interface IECalcPropertyHostVM
    {
        /// <summary>The property items of the host's parameters.</summary>
        List<ECalcPropertyItemVM> PropertyItems { get; }

        /// <summary>The host's model as a parametric object.</summary>
        IEcodialParameterApplicable ParametricModel { get; }

        /// <summary>The hosts below this one.</summary>
        List<IECalcPropertyHostVM> SubHosts { get; }
    }
}
