// Stand-in for the native engine's Native::BsDistribution::enumFlowDirection (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace Native.BsDistribution;

public enum enumFlowDirection
{
    FLOW_BIDIR = 0,
    FLOW_IN = 1,
    FLOW_OUT = 2,
    eFlowBidirectional = 3,
    eFlowIn = 4,
    eFlowNotDefined = 5,
    eFlowOut = 6,
}
