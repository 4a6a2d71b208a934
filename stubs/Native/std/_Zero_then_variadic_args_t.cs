// Stand-in for the native engine's std::_Zero_then_variadic_args_t (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct _Zero_then_variadic_args_t
{
}
