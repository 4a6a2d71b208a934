/*
 * Declares CRevCurveSeriesUtils as an empty public class with no members.
 */
namespace Welvidor.BelviLix
{
    public class CRevCurveSeriesUtils
    {
    }
}
