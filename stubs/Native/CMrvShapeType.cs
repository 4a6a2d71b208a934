// Stand-in for the native engine's CMrvShapeType (enum), which the add-in's C++/CLI code reaches; no engine here.

public enum CMrvShapeType
{
    mrvShapeTypeArc = 0,
    mrvShapeTypePie = 1,
    mrvShapeTypeRect = 2,
}
