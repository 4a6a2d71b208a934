// Stand-in for the native engine's Welvidor::BelviLix::CIfcExporterMechSystemObjectRvt (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace Welvidor.BelviLix;

public unsafe partial struct CIfcExporterMechSystemObjectRvt
{
}
