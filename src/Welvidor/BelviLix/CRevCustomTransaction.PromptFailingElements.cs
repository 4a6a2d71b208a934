using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
	public partial class CRevCustomTransaction
	{
		/// <summary>
		/// Tells the user that the changes were rolled back and which elements failed; those
		/// still in the document are selected so they can be found.
		/// </summary>
		protected void promptFailingElements(List<ElementId> failedElements)
		{
			if (failedElements == null || failedElements.Count == 0)
				return;

			List<ElementId> existing = failedElements.Where(id => m_document.GetElement(id) != null).ToList();
			if (existing.Count > 0)
				new UIDocument(m_document).Selection.SetElementIds(existing);

			string ids = string.Join(", ", failedElements.Select(id => id.ToString()));
			TaskDialog.Show(CRevString.localStr(1, "BelviLix"), GetName() + ": the changes were not made. Failing elements: " + ids);
		}
	}
}
