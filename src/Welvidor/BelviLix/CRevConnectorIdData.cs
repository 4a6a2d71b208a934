/*
 * Plain holder pairing a Revit element id, stored as a long, with a connector id; the
 * parameterless constructor leaves both at zero for later assignment.
 */
namespace Welvidor.BelviLix
{
	internal class CRevConnectorIdData
	{
		private long m_elementId;

		private int m_connectorId;

		public long elementId
		{
			get
			{
				long num = m_elementId;
				return num;
			}
			set
			{
				m_elementId = value;
			}
		}

		public int connectorId
		{
			get
			{
				int num = m_connectorId;
				return num;
			}
			set
			{
				m_connectorId = value;
			}
		}

		public CRevConnectorIdData(long elemId, int connId)
		{
			elementId = elemId;
			connectorId = connId;
		}

		public CRevConnectorIdData()
		{
		}
	}
}
