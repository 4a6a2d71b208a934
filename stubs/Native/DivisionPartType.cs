// Stand-in for the native engine's DivisionPartType (plain C++ enum values handed on as int system types).

public static class DivisionPartType
{
    public const int IOS_DPT_GAS = 1;
}
