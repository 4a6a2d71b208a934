// Stand-in for the native engine's std::tq (default_delete of a CQpdConnectionPortArray), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct tq
{
}
