// Stand-in for the native engine's MrvBOM::CReportValueArray (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace MrvBOM;

public unsafe partial struct CReportValueArray
{
    public int count;
    public void** items;
}
