// Stand-in for the native engine's gu::__clr_placement_new_t (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace gu;

public unsafe partial struct __clr_placement_new_t
{
}
