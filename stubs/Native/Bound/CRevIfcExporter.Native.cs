// Stand-in for the native engine's copy of CIfcProjectInformation that CRevIfcExporter calls.

namespace Welvidor.BelviLix
{
    public partial class CRevIfcExporter
    {
        unsafe static void copy(CIfcProjectInformation* target, CIfcProjectInformation* source)
        {
            *target = *source;
        }
    }
}
