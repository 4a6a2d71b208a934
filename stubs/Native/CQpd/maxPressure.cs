// Stand-in for the native engine's CQpd::maxPressure (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace CQpd;

public enum maxPressure
{
}
