// Stand-in for the native engine's ifcTypeIds (enum), which the add-in's C++/CLI code reaches; no engine here.

public enum ifcTypeIds
{
    IfcCovering = 0,
    Undefined = 1,
}
