using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Interop.Calculation
{
	public abstract partial class CRevPartWorkNew
	{
		/// <summary>
		/// Writes the ids of a part's calculation errors and warnings to its element, as text
		/// ("3 17"; empty when there are none), where the warning list reads them back.
		/// </summary>
		protected unsafe void updateErrorsAndWarnigs(CRevDetailedElement elem, CMrvXwp* xwp)
		{
			if (elem == null || !elem.isValid || xwp == null)
			{
				return;
			}
			using (CElementParameters parameters = new CElementParameters(elem.element))
			{
				parameters.setValue(CSharedParamId.QPD_ELEM_ERRORS, CRevWarningElementData.warningIdsAsText(&xwp->m_errors));
				parameters.setValue(CSharedParamId.QPD_ELEM_WARNINGS, CRevWarningElementData.warningIdsAsText(&xwp->m_warnings));
			}
		}

		/// <summary>
		/// Writes the errors and warnings of every part of the calculation network that stands in
		/// the document.
		/// </summary>
		protected unsafe bool updateErrorsAndWarningsToDoc(Document doc, CMrvXwpNetwork* network)
		{
			if (network == null)
			{
				return false;
			}
			for (CMrvXwp* part = network->m_first; part != null; part = part->m_next)
			{
				updateErrorsAndWarnigs(doc, part);
			}
			return true;
		}
	}
}
