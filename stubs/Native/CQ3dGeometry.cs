// Stand-in for the native engine's CQ3dGeometry (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CQ3dGeometry
{
}
