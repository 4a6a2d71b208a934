using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Project;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.Data.Parameters
{
    /// <summary>
    /// Provides access to project parameters for some data item type.
    /// </summary>
    /// <typeparam name="TParam">The managed parameter type.</typeparam>
    public interface IProjectParameterProvider<TParam>
    {
        /// <summary>
        /// Gets parameters of specific object type.
        /// </summary>
        /// <param name="catId">The built in category  of object for which the parameters are provided.</param>
        /// <returns>The parameters of that object type.</returns>
        List<TParam> ParametersByCategory(BuiltInCategory catId);

        /// <summary>
        /// Gets parameter of specific object type with identifier.
        /// </summary>
        /// <param name="identifier">The property in the native API that name or id of the parameter. Typically, GUID for shared and BuiltInParameter for native Revit parameters.</param>
        /// <param name="catId">The built in category  of object for which the parameters are provided.</param>
        /// <returns>The managed instance of that parameter definition.</returns>
        TParam ParameterOfCategory(string identifier, BuiltInCategory catId);
    }
}
