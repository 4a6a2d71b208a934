// Stand-in for the native engine's std::StoreyInformationMapUniquePtr (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct StoreyInformationMapUniquePtr
{
    public CStoreyInformationMap* _Myval;
}
