namespace Welvidor.BelviLix.Common
{
	/// <summary>
	/// Layout of the selected segments that decides how they are joined.
	/// </summary>
	public enum ConnectStyle
	{
		TwoCoplaneElbow,
		TwoCoplaneBranch,
		TwoNonCoplanar,
		TwoParallelConcentric,
		TwoParallelNotConcentric,
		ThreeCoplaneBranch,
		ThreeNonCoplanar,
		FourCoplaneBranch,
		FourNonCoplanar
	}
}
