// Stand-in for the native engine's CADInteropMrv::MrvReportTypes (calculation report kinds, plain C++ enum values the code uses as ints).

namespace CADInteropMrv;

public static class MrvReportTypes
{
    public const int REPORT_TYPE_SIZING_CALCULATION = 0;
    public const int REPORT_TYPE_FLOW_CALCULATION = 2;
}
