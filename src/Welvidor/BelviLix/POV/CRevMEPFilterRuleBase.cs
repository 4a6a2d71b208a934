namespace Welvidor.BelviLix.POV
{
	/// <summary>
	/// Base of the rules that match the parts of MEP networks: ducts, pipes, cable trays and
	/// conduits with their fittings and accessories. Subclasses decide on the connectors.
	/// </summary>
	public abstract class CRevMEPFilterRuleBase : CRevElementFilterRuleBase
	{
		protected override bool checkElementMatch(CRevElement revElem)
		{
			if (revElem == null)
			{
				return false;
			}
			return revElem.isDuctPart() || revElem.isPipePart() || revElem.isCableTray() || revElem.isConduit();
		}
	}
}
