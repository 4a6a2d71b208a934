/*
 * An MEP filter rule whose connector check accepts every connector; it also holds a document and a
 * native settings pointer.
 */
using MrvPOV = Welmefen.BelviLix.Lib.POV;

namespace Welvidor.BelviLix.POV
{
	public class CMEPElementFilterRule : CRevMEPFilterRuleBase
	{
		protected unsafe override bool checkConnectorMatch(CRevConnector con)
		{
			bool isMatch = true;

			return isMatch;
		}

		protected Autodesk.Revit.DB.Document m_docMain;
		protected unsafe MrvPOV.CPovSettings* m_settings;
	}
}
