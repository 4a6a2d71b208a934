// Stand-in for the native engine's qpdUnit::unitId (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace qpdUnit;

public enum unitId
{
    UNIT_A = 0,
    UNIT_BAR = 1,
    UNIT_G = 2,
    UNIT_KPA = 3,
    UNIT_LM = 4,
    UNIT_LS = 5,
    UNIT_M = 6,
    UNIT_M3_H = 7,
    UNIT_M3_S = 8,
    UNIT_MM = 9,
    UNIT_NO = 10,
    UNIT_PA = 11,
    UNIT_PL = 12,
    UNIT_PL2 = 13,
    UNIT_PRC = 14,
    UNIT_S = 15,
    UNIT_V = 16,
    UNIT_VA = 17,
    UNIT_W = 18,
    UNIT_kA = 19,
    UNIT_kV = 20,
    UNIT_kVA = 21,
    UNIT_kW = 22,
    UNIT_mA = 23,
}
