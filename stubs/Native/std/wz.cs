// Stand-in for the native engine's std::wz (the unique_ptr's pointer and deleter pair of a MrvBOM::CReportValue), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct wz
{
    public MrvBOM.CReportValue* _Myval2;
}
