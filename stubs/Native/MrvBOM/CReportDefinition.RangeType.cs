// Stand-in for the native engine's MrvBOM::CReportDefinition::RangeType (enum); callers only hold a value of it.

namespace MrvBOM;

public unsafe partial struct CReportDefinition
{
    public enum RangeType
    {
    }
}
