// Stand-in for the native engine's CQpd::gasStandard (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace CQpd;

public enum gasStandard
{
    QPD_GAS_STANDARD_DVGW = 0,
}
