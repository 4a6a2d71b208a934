// Stand-in for the native engine's IfcRoomImporter::CIfcStoreyData (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace IfcRoomImporter;

public unsafe partial struct CIfcStoreyData
{
}
