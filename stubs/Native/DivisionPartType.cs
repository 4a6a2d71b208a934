// Stand-in for the native engine's DivisionPartType (plain C++ enum values handed on as int system types; gas is 6, as CRevPipeWorkNew's system type codes read it).

public static class DivisionPartType
{
    public const int IOS_DPT_GAS = 6;
}
