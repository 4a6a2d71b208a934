// Adds IntegerParameterIdentifier.InsulationThickness, which CRevCurveNetworkDrawer compares with a shared parameter's id.
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Data.Parameters
{
    public partial class IntegerParameterIdentifier
    {
        /// <summary>
        /// Like the constructors, the enum's integer value: the shared parameter whose value (an insulation
        /// series) sets the insulation thickness.
        /// </summary>
        public const int InsulationThickness = (int)CSharedParamId.INSULATION_SERIE;
    }
}
