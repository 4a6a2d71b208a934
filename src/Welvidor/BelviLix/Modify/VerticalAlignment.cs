namespace Welvidor.BelviLix.Modify
{
	/// <summary>
	/// Vertical placement of a tee's branch; each value names a yes/no parameter of the tee family.
	/// </summary>
	public enum VerticalAlignment
	{
		VerticalMiddle,
		VerticalTop,
		VerticalBottom
	}
}
