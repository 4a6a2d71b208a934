/*
 * Matches elements for which isPOV is true whose lock state equals the flag given at construction;
 * every connector passes. An element whose lock state CAuto.isLocked cannot read fails for both
 * flag values.
 */
namespace Welvidor.BelviLix.POV
{
	public class CLockProvisionFilterRule : CRevElementFilterRuleBase
	{
		public CLockProvisionFilterRule(bool locked)
		{
			m_locked = locked;
		}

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
			bool pollIsLocked = false;
			if (!CAuto.isLocked(revElem, ref pollIsLocked))
			{
				return false;
			}
			if (m_locked)
			{
				return pollIsLocked;
			}
				
			return !pollIsLocked;
		}

		protected bool m_locked;
	}
}
