// Stand-in for the native engine's mrvNetworkResultType (enum), which the add-in's C++/CLI code reaches; no engine here.

public enum mrvNetworkResultType
{
    NET_RESULT_DRAINAGE = 0,
    NET_RESULT_GASSUPPLY = 1,
    NET_RESULT_HYDRAULIC = 2,
    NET_RESULT_INDEX = 3,
    NET_RESULT_SPRINKLER = 4,
    NET_RESULT_THERMAL = 5,
}
