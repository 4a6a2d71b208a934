using System.Collections.Generic;
using Welvidor.BelviLix.Common.Data.Parameters;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// One Ecodial parameter of a network element or of the project: its name, value, component
    /// type, group and relationships to other parameters.
    /// </summary>
    public class EcodialParameter
    {
        public EcodialParameter(IEcodialParameterApplicable target, string name, EcodialParameterGroupId groupId, EcodialComponentType componentType)
        {
            Target = target;
            Name = name;
            GroupId = groupId;
            ComponentType = componentType;
        }

        /// <summary>
        /// The element or project the parameter belongs to.
        /// </summary>
        public IEcodialParameterApplicable Target { get; private set; }

        public string Name { get; private set; }

        public string Value { get; set; }

        public EcodialParameterGroupId GroupId { get; private set; }

        public EcodialComponentType ComponentType { get; private set; }

        public List<EcodialParameterRelationship> Relationships { get; set; }

        public ParameterOperationStatus OperationStatus { get; set; }

        public bool Hidden { get; set; }

        /// <summary>
        /// The values the parameter accepts; null or empty when any value is accepted.
        /// </summary>
        public List<string> Values { get; set; }

        public void SetDefaultValue(string value)
        {
            Value = value;
        }

        /// <summary>
        /// A value is valid when it is set and, where the parameter has a list of values, on that
        /// list.
        /// </summary>
        public bool IsValueValid(string value)
        {
            return value != null && (Values == null || Values.Count == 0 || Values.Contains(value));
        }
    }
}
