namespace Welvidor.BelviLix
{
	/// <summary>
	/// Which point of a product or curve an offset is measured to.
	/// </summary>
	public enum CRevAlignment
	{
		topAlignment,
		centerAlignment,
		bottomAlignment,
		connectionAlignment,
		instAlignment,
		faceOffset
	}
}
