// Stand-in for the native engine's CRvtProperty (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CRvtProperty
{
}
