// Stand-in for the native engine's pp::__clr_placement_new_t (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace pp;

public unsafe partial struct __clr_placement_new_t
{
}
