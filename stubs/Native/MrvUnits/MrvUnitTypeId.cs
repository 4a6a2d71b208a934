// Stand-in for the native engine's MrvUnits::MrvUnitTypeId (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace MrvUnits;

public enum MrvUnitTypeId
{
    MRV_UT_AIRFLOWRATE_M3_PER_S = 0,
    MRV_UT_FLOWRATE_L_PER_S = 1,
    MRV_UT_PIPING_PRESSURE_KPA = 2,
    MRV_UT_POWER_W = 3,
    MRV_UT_PRESSURE_PA = 4,
    MRV_UT_UNDEFINED = 5,
}
