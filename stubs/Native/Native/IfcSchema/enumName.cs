// Stand-in for the native engine's Native::IfcSchema::enumName (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace Native.IfcSchema;

public enum enumName
{
    _IFC4 = 0,
}
