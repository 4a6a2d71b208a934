namespace Welvidor.BelviLix
{
	/// <summary>
	/// How a sprinkler branch is routed and how a head is connected to it; the values are one bit
	/// each, as the connection type items keep them in their Role (64 and 128: offset and height).
	/// </summary>
	public enum SprinklerConnectionType
	{
		Branch_ShortestPath = 1,
		Branch_ByConstant = 2,
		Branch_ByLevel = 4,
		SprHead_Direct = 16,
		SprHead_ShiftSide = 32,
		SprHead_ShiftBoth = 64,
		SprHead_ShiftBothAway = 128
	}
}
