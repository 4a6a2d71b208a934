// Stand-in for the native engine's MrvProperty::CProperty (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace MrvProperty;

public unsafe partial struct CProperty
{
}
