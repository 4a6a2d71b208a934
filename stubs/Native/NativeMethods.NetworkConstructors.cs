// Stand-in for the native engine's constructors of calculation networks and of their parts (plain): a network is a block the stand-in hands out, its parts a linked list.

internal static unsafe partial class NativeMethods
{
    /// <summary>A new piping network for the system kind (CRevPipeWorkNew's codes: 1 domestic water, 4 sprinkler, 5 drainage).</summary>
    internal static CMrvPwpNetwork* newPwpNetwork(int systemType)
    {
        CMrvPwpNetwork* p = NativeHeap.New<CMrvPwpNetwork>();
        NativeHeap.Set(p, "pwpn_is_sewer", systemType == CADInteropMrv.MrvSystemTypes.SYSTEM_TYPE_SEWER);
        NativeHeap.Set(p, "pwpn_is_sprinkler", systemType == 4);
        NativeHeap.Set(p, "pwpn_is_domesticwater", systemType == 1);
        return p;
    }

    internal static CMrvDwpNetwork* newDwpNetwork()
    {
        return NativeHeap.New<CMrvDwpNetwork>();
    }

    /// <summary>Appends a part of the part class to the network under the caller's calculation id.</summary>
    internal static CMrvPwp* addPwp(CMrvXwpNetwork* network, int partClass, long calcId, long revitId, int noEdgeConnector)
    {
        CMrvPwp* part = NativeHeap.New<CMrvPwp>();
        part->xwp.m_calcId = calcId;
        part->xwp.m_revitId = revitId;
        NativeHeap.Set(part, "partClass", partClass);
        NativeHeap.Set(part, "noEdgeConnector", noEdgeConnector);
        CMrvXwp** next = &network->m_first;
        while (*next != null)
            next = &(*next)->m_next;
        *next = &part->xwp;
        return part;
    }

    internal static CMrvDwp* addDwp(CMrvXwpNetwork* network, int partClass, long calcId, long revitId)
    {
        return (CMrvDwp*)addPwp(network, partClass, calcId, revitId, 0);
    }
}
