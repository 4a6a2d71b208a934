// Stand-in for the global Module1's native pick-dialog button look-up that no built file declares; the native engine can't be had.
using Welvidor.BelviLix;

internal unsafe partial class Module1
{
    // No engine pick dialog here: finishNode keeps its zero handle.
    internal static void FindPickFinishBtn(WindowTreeNode inNode, ref WindowTreeNode finishNode)
    {
    }
}
