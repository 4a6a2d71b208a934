// Stand-in for the native engine's mrvNetwork::disciplineId (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace mrvNetwork;

public enum disciplineId
{
    heat = 1,
    hvacDiscipline = 2,
    pipingDiscipline = 4,
}
