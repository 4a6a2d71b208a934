// Stand-in for the native engine's release of the fluid type CRevFluid holds; comes in with folder 002.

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
