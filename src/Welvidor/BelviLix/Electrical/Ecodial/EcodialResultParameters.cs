using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// Calculated parameter values of one network element, by parameter group and component type.
    /// </summary>
    public class EcodialResultParameters
    {
        private readonly Dictionary<(EcodialParameterGroupId, ComponentTypeId), Dictionary<string, string>> m_parameters =
            new Dictionary<(EcodialParameterGroupId, ComponentTypeId), Dictionary<string, string>>();

        public EcodialResultParameters(ElementId elemId)
        {
            ElemId = elemId;
        }

        public ElementId ElemId { get; private set; }

        /// <summary>
        /// The values (by parameter name) of the component type in the group; the returned
        /// dictionary is the stored one, empty until values are added to it.
        /// </summary>
        public Dictionary<string, string> ParametersOfComponent(EcodialParameterGroupId groupId, ComponentTypeId componentTypeId)
        {
            if (!m_parameters.TryGetValue((groupId, componentTypeId), out Dictionary<string, string> values))
            {
                values = new Dictionary<string, string>();
                m_parameters[(groupId, componentTypeId)] = values;
            }

            return values;
        }
    }
}
