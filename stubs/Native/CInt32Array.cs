// Stand-in for the native engine's CInt32Array (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CInt32Array
{
}
