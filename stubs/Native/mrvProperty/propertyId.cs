// Stand-in for the native engine's mrvProperty::propertyId (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace mrvProperty;

public enum propertyId
{
}
