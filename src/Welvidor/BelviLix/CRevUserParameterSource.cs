using System.Collections.Generic;
using Autodesk.Revit.DB;
using MrvBOM;
using Welvidor.BelviLix.Common.Parameter;

namespace Welvidor.BelviLix
{
    public partial class CRevUserParameterSource : IUserParameterSource
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertiesData">User parameter source data</param>
        /// <param name="builtInCategory">User parameter source type</param>
        public unsafe CRevUserParameterSource(CBomPropertyArray* propertiesData, BuiltInCategory builtInCategory)
        {
            // Only the pointer is kept; the array it points to must outlive this object.
            m_propertiesData = propertiesData;
            m_builtInCategory = builtInCategory;
        }

        /// <summary>
        /// Gets the shared user parameter definitions supported by this parameter source.
        /// </summary>
        public virtual List<UserParameterDefinition> ParameterDefinitionsShared
        {
            get
            {
                // true requests only shared definitions; the list is rebuilt on each property
                // read.
                List<UserParameterDefinition> paramList = getParameters(true);
                return paramList;
            }
        }

        /// <summary>
        /// Gets the all user parameter definitions supported by this parameter source.
        /// </summary>
        public virtual List<UserParameterDefinition> ParameterDefinitionsAll
        {
            get
            {
                // false requests every definition, shared or not; each read builds a new list.
                List<UserParameterDefinition> paramList = getParameters(false);
                return paramList;
            }
        }

        /// <summary>
        /// Gets the category of revit element for which this user parameter source is applicable.
        /// </summary>
        public virtual BuiltInCategory CategoryForParameterSource
        {
            get
            {
                // Returns the category fixed in the constructor; it never changes afterwards.
                BuiltInCategory value = m_builtInCategory;
                return value;
            }
        }

        private unsafe CBomPropertyArray* m_propertiesData;
        BuiltInCategory m_builtInCategory;
    }
}
