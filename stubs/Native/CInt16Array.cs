// Stand-in for the native engine's CInt16Array (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CInt16Array
{
}
