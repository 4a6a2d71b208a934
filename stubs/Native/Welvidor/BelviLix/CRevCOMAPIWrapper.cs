// Stand-in for the native engine's Welvidor::BelviLix::CRevCOMAPIWrapper (accessors of calculation network parts, segments and ports); no engine here: the values are the plain state kept per object.

namespace Welvidor.BelviLix;

public static unsafe partial class CRevCOMAPIWrapper
{
    public static void dwpCalculationNetworkSetCalculationStdId(CMrvDwpNetwork* network, CMrvDwpNetwork.dpCalculationStdId stdId) => NativeHeap.Set(network, "calculationStdId", stdId);

    public static void pwpCalculationNetworkSetCalculationStdId(CMrvPwpNetwork* network, CMrvPwpNetwork.dpCalculationStdId stdId) => NativeHeap.Set(network, "calculationStdId", stdId);

    public static CMrvDwp* dwpByBranchId(CMrvDwpNetwork* network, long branchId) => (CMrvDwp*)network->xnet.find(branchId);

    public static CMrvPwp* pwpByBranchId(CMrvPwpNetwork* network, long branchId) => (CMrvPwp*)network->xnet.find(branchId);

    public static int dwpCount(CMrvDwp* dwp) => Module1.bcdp(dwp);

    public static int pwpCount(CMrvPwp* pwp) => Module1.bcde(pwp);

    public static CMrvDwpSegment* dwpSegment(CMrvDwp* dwp, int index) => NativeHeap.GetPtr<CMrvDwpSegment>(dwp, $"segment_{index}");

    public static CMrvPwpSegment* pwpSegment(CMrvPwp* pwp, int index) => NativeHeap.GetPtr<CMrvPwpSegment>(pwp, $"segment_{index}");

    public static bool dwpSegmentIsBranchEnd(CMrvDwpSegment* segment) => NativeHeap.Get<bool>(segment, "branchEnd");

    public static bool pwpSegmentIsBranchEnd(CMrvPwpSegment* segment) => NativeHeap.Get<bool>(segment, "branchEnd");

    public static bool dwpSegmentIsBranchConnection(CMrvDwpSegment* segment) => NativeHeap.Get<bool>(segment, "branchConnection");

    public static bool pwpSegmentIsBranchConnection(CMrvPwpSegment* segment) => NativeHeap.Get<bool>(segment, "branchConnection");

    public static long dwpSegmentUserData(CMrvDwpSegment* segment) => NativeHeap.Get<long>(segment, "userData");

    public static long pwpSegmentUserData(CMrvPwpSegment* segment) => NativeHeap.Get<long>(segment, "userData");

    public static CMrvPwpConnectionPort* pwpConnectionPort(CMrvPwp* pwp, int index) => Module1.bcdi(pwp, index);

    public static int pwpConnectionPortElementId(CMrvPwpConnectionPort* port) => NativeHeap.Get<int>(port, "elementId");

    public static CMrvPwpSegment* pwpConnectionPortSegment(CMrvPwpConnectionPort* port) => NativeHeap.GetPtr<CMrvPwpSegment>(port, "segment");
}
