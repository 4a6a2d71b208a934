// Stand-in for the native engine's CMrvReportTypes (calculation report kinds, plain C++ enum values the code uses as ints).

public static class CMrvReportTypes
{
    public const int REPORT_TYPE_SPRINKLER_SYSTEM = 3;
}
