// Stand-in for the native engine's CQpd::disciplineId (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace CQpd;

public enum disciplineId
{
    ELECTRICAL = 1,
    HVAC = 2,
    MD_ELEKTRO = 4,
    MD_HVAC = 8,
    MD_JOHTOREITIT = 16,
    MD_KANAVAPOHJA = 32,
    MD_PIPING = 64,
    MD_SAHKOKENTTA = 128,
    MD_SPRINKLER = 256,
    PLUMBING = 512,
}
