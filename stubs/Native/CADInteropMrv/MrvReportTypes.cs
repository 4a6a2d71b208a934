// Stand-in for the native engine's CADInteropMrv::MrvReportTypes (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace CADInteropMrv;

public enum MrvReportTypes
{
    REPORT_TYPE_FLOW_CALCULATION = 0,
    REPORT_TYPE_SIZING_CALCULATION = 1,
}
