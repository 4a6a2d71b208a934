namespace Welvidor.BelviLix.Modify
{
	/// <summary>
	/// Horizontal placement of a tee's branch; each value names a yes/no parameter of the tee family.
	/// </summary>
	public enum HorizontAlignment
	{
		HorizontMiddle,
		HorizontLeft,
		HorizontRight
	}
}
