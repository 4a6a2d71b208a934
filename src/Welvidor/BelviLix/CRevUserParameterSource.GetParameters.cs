/*
 * Walks the native property array of the source and makes one UserParameterDefinition for each
 * property it keeps. With no property data, the list comes back empty.
 */
using System.Collections.Generic;
using MrvBOM;
using Welvidor.BelviLix.Common.Parameter;

namespace Welvidor.BelviLix
{
    public partial class CRevUserParameterSource
    {
        /// <summary>
        /// One definition per property of the source's data; with sharedOnly, only the
        /// properties written to shared parameters.
        /// </summary>
        private unsafe List<UserParameterDefinition> getParameters(bool sharedOnly)
        {
            List<UserParameterDefinition> definitions = new List<UserParameterDefinition>();
            if (m_propertiesData == null)
                return definitions;

            // The size is read once, before the loop.
            int count = NativeBom.getSize((CObjArray*)m_propertiesData);
            for (int index = 0; index < count; ++index)
            {
                CBomProperty* property = NativeBom.getProperty(m_propertiesData, index);
                // Null entries are skipped, so the list can hold fewer definitions than count.
                if (property == null)
                    continue;
                // With sharedOnly, properties that are not written to shared parameters are
                // skipped as well.
                if (sharedOnly && !NativeBom.isShared(property))
                    continue;
                definitions.Add(new UserParameterDefinition());
            }
            return definitions;
        }
    }
}
