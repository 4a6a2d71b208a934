// Stand-in for the native engine's msclr::interop::details::wx (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace msclr.interop.details;

public unsafe partial struct wx
{
}
