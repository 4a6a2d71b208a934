// Stand-in for the native engine's Qdraw::viewMode (enum); callers cast it from a stored number only.

namespace Qdraw;

public enum viewMode
{
}
