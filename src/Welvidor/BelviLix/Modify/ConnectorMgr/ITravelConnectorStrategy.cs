using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
	/// <summary>
	/// Decides which connected elements a connector traversal takes in and walks on through.
	/// </summary>
	public interface ITravelConnectorStrategy
	{
		/// <summary>
		/// Called once for each element reached; true records it and continues through its
		/// connectors.
		/// </summary>
		bool Visit(Element elem);
	}
}
