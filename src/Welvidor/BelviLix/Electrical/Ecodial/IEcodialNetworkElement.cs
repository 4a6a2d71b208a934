using System.Collections.Generic;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// A panel or a circuit of the electrical network, with its parameter groups and sub elements.
    /// </summary>
    public interface IEcodialNetworkElement : IEcodialParameterApplicable
    {
        Autodesk.Revit.DB.Element ApiElement { get; }

        string Name { get; }

        string CircuitNumber { get; }

        bool IsPanel { get; }

        bool IsCircuit { get; }

        bool HasSubElements { get; }

        IEnumerable<IEcodialNetworkElement> SubElements { get; }

        List<EcodialParameterGroup> ParameterGroups { get; }

        IEnumerable<EcodialParameterGroupId> ParameterGroupIds { get; }
    }
}
