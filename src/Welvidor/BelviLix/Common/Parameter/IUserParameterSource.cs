using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.Parameter
{
    /// <summary>
    /// Parameter source for those families that store the parameters with an element (as opposed to having one or more separate types).
    /// </summary>
    public interface IUserParameterSource
    {
        /// <summary>
        /// Gets the list of parameters associated with inherited elements, i.e. with their instances.
        /// </summary>
        List<UserParameterDefinition> ParameterDefinitionsShared { get; }

        /// <summary>
        /// Gets the list of parameters associated with both base and inherited elements. The base is typically the type.; however, this may be an override.
        /// </summary>
        List<UserParameterDefinition> ParameterDefinitionsAll { get; }

        /// <summary>
        /// Gets the built-in category value that is used for retrieving parameters from the source.
        /// </summary>
        BuiltInCategory CategoryForParameterSource { get; }
    }
}
