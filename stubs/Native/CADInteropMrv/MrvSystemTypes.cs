// Stand-in for the native engine's CADInteropMrv::MrvSystemTypes (network system kinds, plain C++ enum values the code uses as ints).

namespace CADInteropMrv;

public static class MrvSystemTypes
{
    public const int SYSTEM_TYPE_SEWER = 5;
}
