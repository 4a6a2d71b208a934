// Stand-in for the native engine's iz::__clr_placement_new_t (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace iz;

public unsafe partial struct __clr_placement_new_t
{
}
