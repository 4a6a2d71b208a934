/*
 * Matches any element for which isPOV is true, whatever its connectors; null elements fail.
 */
namespace Welvidor.BelviLix.POV
{
	public class CAnyProvisionFilterRule : CRevElementFilterRuleBase
	{
		public CAnyProvisionFilterRule()
		{
		}

		/// <summary>
		/// Every connector passes, so only the element test filters.
		/// </summary>
		protected override bool checkConnectorMatch(CRevConnector con)
		{
			bool isMatch = true;

			return isMatch;
		}

		protected override bool checkElementMatch(CRevElement revElem)
		{
			if (revElem == null)
			{
				return false;
			}
			if (!revElem.isPOV())
			{
				return false;
			}

			return true;
		}
	}
}
