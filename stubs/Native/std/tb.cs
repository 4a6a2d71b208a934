// Stand-in for the native engine's std::tb (unique_ptr of a CQpdConnectionPortArray), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct tb
{
    public CQpdConnectionPortArray* _Myval;
}
