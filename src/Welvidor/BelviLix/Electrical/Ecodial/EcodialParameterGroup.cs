using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// A group of Ecodial parameters. Each group made records the component types of its
    /// parameters under its id, so the component types of a group id are known to all.
    /// </summary>
    public class EcodialParameterGroup
    {
        private static readonly Dictionary<EcodialParameterGroupId, List<EcodialComponentType>> sm_componentTypes = new Dictionary<EcodialParameterGroupId, List<EcodialComponentType>>();

        public EcodialParameterGroup(EcodialParameterGroupId groupId, List<EcodialParameter> parameters)
        {
            GroupId = groupId;
            Parameters = parameters;

            lock (sm_componentTypes)
            {
                if (!sm_componentTypes.TryGetValue(groupId, out List<EcodialComponentType> types))
                {
                    types = new List<EcodialComponentType>();
                    sm_componentTypes[groupId] = types;
                }

                foreach (EcodialComponentType type in parameters.Select(p => p.ComponentType).Where(t => t != null))
                {
                    if (!types.Contains(type))
                    {
                        types.Add(type);
                    }
                }
            }
        }

        public EcodialParameterGroupId GroupId { get; private set; }

        public List<EcodialParameter> Parameters { get; private set; }

        /// <summary>
        /// The component types of the parameters of the groups with this id.
        /// </summary>
        public static IEnumerable<EcodialComponentType> ComponentTypesByGroup(EcodialParameterGroupId groupId)
        {
            lock (sm_componentTypes)
            {
                return sm_componentTypes.TryGetValue(groupId, out List<EcodialComponentType> types)
                    ? types.ToList()
                    : new List<EcodialComponentType>();
            }
        }
    }
}
