// Stand-in for the native engine's msclr::interop::details::wy (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace msclr.interop.details;

public unsafe partial struct wy
{
}
