// Stand-in for the native engine's EQpdConnectorTypes (connector shapes, plain C++ enum values compared with int connector types).

public static class EQpdConnectorTypes
{
    public const int INVALID = 0;
    public const int ROUND = 1;
    public const int RECT = 2;
    public const int M_COUPLING = 3;
}
