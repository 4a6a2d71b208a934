// Stand-in for the native engine's std::vz (unique_ptr of a MrvBOM::CReportValue), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct vz
{
    public MrvBOM.CReportValue* _Myval;
}
