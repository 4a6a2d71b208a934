/*
 * Gathers the configured source parameter from every MEP system the element's connectors lie on,
 * reading it from the system itself or from the system's type. It records a failure in
 * m_lastResult when the element has no connector manager or when no system yields the parameter.
 * m_lastResult is set only in these two cases, so on success it keeps its earlier value.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevConfigItemMultiValue
    {
        /// <summary>
        /// The item's parameter on each MEP system the element's connectors belong to (on the
        /// system's type for a system type parameter), each system once, in connector order.
        /// </summary>
        protected List<Parameter> fetchSourceParameters()
        {
            List<Parameter> paramList = new List<Parameter>();
            ConnectorManager manager = m_element.element.ConnectorManager();
            if (manager == null)
            {
                m_lastResult = MergeMessageCodes.HostElementNotFound;
                return paramList;
            }
            HashSet<ElementId> systemIds = new HashSet<ElementId>();
            foreach (Connector conn in manager.Connectors)
            {
                MEPSystem system = conn.MEPSystem;
                // HashSet.Add returns false for a system already seen, so a system reached by
                // several connectors is read only once.
                if (system == null || !systemIds.Add(system.Id))
                    continue;
                Element source = system;
                if (m_item.type == CRevConfigItemType.SystemTypeParam)
                    source = system.Document.GetElement(system.GetTypeId());
                if (source == null)
                    continue;
                Parameter param = null;
                using (CElementParameters pars = new CElementParameters(source))
                {
                    pars.getParameter(ref param, m_item.parameterRef);
                }
                // A system lacking the parameter is skipped silently; only a fully empty result
                // counts as failure.
                if (param != null)
                    paramList.Add(param);
            }
            if (paramList.Count == 0)
                m_lastResult = MergeMessageCodes.SourceParamNotFound;
            return paramList;
        }
    }
}
