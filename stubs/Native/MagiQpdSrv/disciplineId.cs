// Stand-in for the native engine's MagiQpdSrv::disciplineId (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace MagiQpdSrv;

public enum disciplineId
{
    DISCIPLINE_DUCT = 1,
    DISCIPLINE_PIPING = 2,
    none = 4,
    piping = 8,
    ventilation = 16,
}
