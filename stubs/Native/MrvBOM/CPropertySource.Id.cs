// Stand-in for the native engine's MrvBOM::CPropertySource::Id (a property source's number; the add-in only casts it).

namespace MrvBOM;

public unsafe partial struct CPropertySource
{
    public enum Id
    {
    }
}
