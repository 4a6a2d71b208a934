// Stand-in for the native engine's COperatingArea (a class the callers hold by reference), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial class COperatingArea
{
    public CMrvShapeType shapeType;
    public float* oprAngle_deg;
}
