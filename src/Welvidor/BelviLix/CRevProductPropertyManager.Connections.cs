using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevProductPropertyManager
    {
        /// <summary>
        /// One connection for each connector of the product's temporary instance, with the data and
        /// properties the product gives it; built on first use.
        /// </summary>
        public List<CRevProductConnection> connections
        {
            get
            {
                if (m_conList == null)
                {
                    m_conList = new List<CRevProductConnection>();
                    if ((bool)m_dummyElement)
                    {
                        foreach (CRevConnector con in m_dummyElement.endConnectors)
                        {
                            CRevProductConnection connection = CRevProductConnection.fromConnector(con);
                            m_product.getConnectionData(connection);
                            m_product.getConnectionProperties(con, connection);
                            m_conList.Add(connection);
                        }
                    }
                }
                return m_conList;
            }
        }
    }
}
