// Stand-in for the native engine's CADInteropMrv::MrvSystemTypes (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace CADInteropMrv;

public enum MrvSystemTypes
{
    SYSTEM_TYPE_SEWER = 0,
}
