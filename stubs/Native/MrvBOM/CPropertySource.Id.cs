// Stand-in for the native engine's MrvBOM::CPropertySource::Id (enum); callers cast it from and to plain numbers only.

namespace MrvBOM;

public unsafe partial struct CPropertySource
{
    public enum Id
    {
    }
}
