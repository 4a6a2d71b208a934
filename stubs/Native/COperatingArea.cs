// Stand-in for the native engine's COperatingArea (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct COperatingArea
{
    public CMrvShapeType shapeType;
    public float* oprAngle_deg;
}
