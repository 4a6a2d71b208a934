// Stand-in for the native engine's Welmefen::BelviLix::Lib::POV::CPovSettings (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace Welmefen.BelviLix.Lib.POV;

public unsafe partial struct CPovSettings
{
}
