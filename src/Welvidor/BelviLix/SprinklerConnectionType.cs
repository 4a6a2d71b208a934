namespace Welvidor.BelviLix
{
    /// <summary>
    /// Sprinkler branch and head connection types; item roles compare the head values 64 and 128.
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
