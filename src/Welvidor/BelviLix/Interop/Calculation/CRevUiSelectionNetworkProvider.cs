/*
 * Abstract network provider that keeps the UI document and calculation discipline for subclasses,
 * whose tryGetNetwork supplies the network that calculate starts from.
 */
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix.Interop.Calculation
{
	public abstract class CRevUiSelectionNetworkProvider : IRevNetworProvider
	{
		protected UIDocument m_uidoc;
		protected CalculationDiscipline m_discipline;
		protected CRevUiSelectionNetworkProvider(UIDocument uidoc, CalculationDiscipline discipline)
		{
			m_uidoc = uidoc;
			m_discipline = discipline;
		}

		public abstract bool tryGetNetwork(ref CRevNetworkNew network);
	}
}
