// Stand-in for the native engine's std::xa (default_delete of a MrvBOM::CReportValue), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct xa
{
}
