// Stand-in for the native engine's CQpd::systemClassificationId (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace CQpd;

public enum systemClassificationId
{
    SYSCLA_DHW = 0,
}
