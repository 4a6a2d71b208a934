/*
 * Keeps the Revit document that the connector operations of this partial class work against; it is
 * set once, at construction.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix
{
	public partial class CRevConnectorManager
	{
		protected Document m_document;
		public CRevConnectorManager(Document doc)
		{
			m_document = doc;
		}
	}
}
