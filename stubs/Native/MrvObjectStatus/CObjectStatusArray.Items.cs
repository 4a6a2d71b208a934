// Stand-in for the native engine's MrvObjectStatus::CObjectStatusArray: its items are CObjectStatus.

namespace MrvObjectStatus;

public unsafe partial struct CObjectStatusArray
{
    public CObjectStatus* GetAt(int index) => (CObjectStatus*)items[index];
}
