// Stand-in for the native engine's DivisionPartType (network division kinds, plain C++ enum values the code uses as ints; 6 is gas, as CRevPipeWorkNew reads it).

public static class DivisionPartType
{
    public const int IOS_DPT_GAS = 6;
}
