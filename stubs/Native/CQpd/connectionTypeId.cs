// Stand-in for the native engine's CQpd::connectionTypeId (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace CQpd;

public enum connectionTypeId
{
    CON_NON = 0,
}
