// Stand-in for the native engine's Box2D (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct Box2D
{
}
