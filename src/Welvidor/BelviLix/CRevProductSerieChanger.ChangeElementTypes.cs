using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public partial class CRevProductSerieChanger
	{
		/// <summary>
		/// Changes the pipes to the new pipe type and the pipe fittings to the fitting types of its
		/// routing preferences (a fitting whose ends differ in shape as a non-junction type),
		/// stepping the progress bar. Returns the elements changed, or null when the user
		/// cancelled. The ids are added by the caller from the result.
		/// </summary>
		private List<CRevDetailedElement> changeElementTypes(ref List<ElementId> changedIdList, List<CRevDetailedElement> elements)
		{
			List<CRevDetailedElement> changed = new List<CRevDetailedElement>();
			foreach (CRevDetailedElement elem in elements)
			{
				if (m_progressBar != null && !m_progressBar.step())
					return null;

				if (!CRevDocument.isValidElement(m_document, elem.ElemID))
					continue;

				if (elem.category64 == (long)BuiltInCategory.OST_PipeCurves)
				{
					elem.changeType(m_newPipeType.curveType);
					changed.Add(elem);
				}
				else if (elem.category64 == (long)BuiltInCategory.OST_PipeFitting)
				{
					bool isJunctionFitting = !(elem.endConnectors.size >= 2 &&
						elem.endConnectors.op_Subscript(0).Shape != elem.endConnectors.op_Subscript(1).Shape);
					Element newType = m_newPipeType.activeFittingType((PartType)elem.partType, isJunctionFitting);
					if (newType == null || elem.element.Name.CompareTo(newType.Name) == 0)
						continue;
					elem.changeType(newType);
					initParams(elem);
					changed.Add(elem);
				}
			}
			return changed;
		}
	}
}
