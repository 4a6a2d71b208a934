// Stand-in for the native engine's std::tp (the unique_ptr's pointer and deleter pair of a CQpdConnectionPortArray), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct tp
{
    public CQpdConnectionPortArray* _Myval2;
}
