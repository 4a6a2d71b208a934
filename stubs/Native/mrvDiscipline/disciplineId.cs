// Stand-in for the native engine's mrvDiscipline::disciplineId (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace mrvDiscipline;

public enum disciplineId
{
    ALL = 1,
    ELECTRICAL = 2,
    HVAC = 4,
    MD_ELECTRICAL = 8,
    MD_HVAC = 16,
    MD_PIPING = 32,
    MD_SPRINKLER = 64,
    NOT_SET = 128,
    PIPING = 256,
    SANITARY = 512,
    disciplineElectrical = 1024,
    disciplineGeneric = 2048,
    disciplineNone = 4096,
    disciplinePlumbing = 8192,
    disciplineStructural = 16384,
    disciplineVentilation = 32768,
    electricalDiscipline = 65536,
    mechanicalDiscipline = 131072,
    mrvDiscEle = 262144,
    mrvDiscFabric = 524288,
    mrvDiscHVAC = 1048576,
    mrvDiscLine = 2097152,
    mrvDiscPLB = 4194304,
    noDisciplineId = 8388608,
    plumbingDiscipline = 16777216,
}
