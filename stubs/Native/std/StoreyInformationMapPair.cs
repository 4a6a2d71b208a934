// Stand-in for the native engine's std::StoreyInformationMapPair (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct StoreyInformationMapPair
{
    public CStoreyInformationMap* _Myval;
}
