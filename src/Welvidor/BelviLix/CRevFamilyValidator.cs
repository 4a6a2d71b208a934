/*
 * Filters a list of Revit elements, cast to connector elements, down to those whose domain equals
 * the requested one, keeping their input order.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevFamilyValidator
    {
        Document m_document;

        /// <summary>
        /// Returns list of connectors by domain.
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        private List<ConnectorElement> connectorsByDomain(Domain domain, IList<Element> connectorElements)
        {
            ConnectorElement ce = null;
            List<ConnectorElement> connectors = null;
            connectors = new List<ConnectorElement>();
            foreach (Element ele in connectorElements)
            {
                ce = (ConnectorElement)ele;
                if (ce.Domain == domain)
                {
                    connectors.Add(ce);
                }
            }

            GC.KeepAlive(this);
            return connectors;
        }
    }
}
