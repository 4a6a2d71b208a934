// Stand-in for the native engine's mrvNetwork::calculationRange (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace mrvNetwork;

public enum calculationRange
{
    BRANCH = 0,
    BRANCH_FROM_EXTENSIBLE_END = 1,
    BRANCH_FROM_MODIFIED = 2,
    NET_CALCULATION_RANGE_ALL = 3,
    SYSTEM = 4,
    brSelectionRange = 5,
    wholeNetwork = 6,
    whole_System = 7,
    RANGE_BRANCH = 8,
    RANGE_NETWORK = 9,
}
