using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public partial class CRevConnectorManager
	{
		/// <summary>
		/// Connects again the open end connectors of the domain that lie at the same point on two
		/// of the elements (as after a network change left them apart). Returns true when done.
		/// </summary>
		public bool reconnectConnectors(Domain domain, List<CRevDetailedElement> elements)
		{
			List<Connector> open = new List<Connector>();
			foreach (CRevDetailedElement elem in elements)
			{
				if (!(bool)elem || elem.element.Document != m_document)
					continue;
				foreach (CRevConnector conn in elem.endConnectors)
				{
					if (conn.connector.Domain == domain && !conn.connector.IsConnected)
						open.Add(conn.connector);
				}
			}
			for (int i = 0; i < open.Count; i++)
			{
				for (int j = i + 1; j < open.Count; j++)
				{
					if (open[i].IsConnected || open[j].IsConnected || open[i].Owner.Id == open[j].Owner.Id)
						continue;
					if (open[i].Origin.IsAlmostEqualTo(open[j].Origin))
						open[i].ConnectTo(open[j]);
				}
			}
			return true;
		}
	}
}
