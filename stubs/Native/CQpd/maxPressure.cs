// Stand-in for the native engine's CQpd::maxPressure (the engine's upper limit for a design pressure), read as a value; no engine here.

namespace CQpd;

public static partial class maxPressure
{
    // The engine's number isn't known here: no upper limit, as CRevProductProperty.setMin leaves it.
    public const double value = double.MaxValue;
}
