// Stand-in for the native engine's CADInteropMrv::mrvNetwork::calculationRange (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace CADInteropMrv.mrvNetwork;

public enum calculationRange
{
    RANGE_BRANCH = 0,
    RANGE_NETWORK = 1,
}
