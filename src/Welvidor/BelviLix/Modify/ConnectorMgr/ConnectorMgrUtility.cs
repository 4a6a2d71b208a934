using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
	public static class ConnectorMgrUtility
	{
		/// <summary>
		/// Walks from the owner of the connector manager through connected connectors; the
		/// strategy chooses the elements taken in, and the walk goes on only through those.
		/// </summary>
		public static void TraversalConnectorMgr(Document doc, ConnectorManager connectorMgr, ITravelConnectorStrategy strategy)
		{
			if (connectorMgr == null || !strategy.Visit(connectorMgr.Owner))
				return;

			foreach (Connector conn in connectorMgr.Connectors)
			{
				foreach (Connector other in conn.AllRefs)
				{
					Element owner = doc.GetElement(other.Owner.Id);
					if (owner == null)
						continue;
					ConnectorManager next = owner is MEPCurve curve ? curve.ConnectorManager : (owner as FamilyInstance)?.MEPModel?.ConnectorManager;
					TraversalConnectorMgr(doc, next, strategy);
				}
			}
		}
	}
}
