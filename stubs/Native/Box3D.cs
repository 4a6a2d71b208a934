// Stand-in for the native engine's Box3D (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct Box3D
{
}
