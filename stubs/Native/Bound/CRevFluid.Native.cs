// Stand-in for the native engine's release of the fluid type CRevFluid holds.

namespace Welvidor.BelviLix
{
    public partial class CRevFluid
    {
        unsafe void freeNativeResources()
        {
            NativeHeap.Free(m_mrvFluidType);
            m_mrvFluidType = null;
        }
    }
}
