// Stand-in for the native engine's std::wt (a tuple the callers assign whole), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct wt
{
}
