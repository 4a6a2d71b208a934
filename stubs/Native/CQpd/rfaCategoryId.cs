// Stand-in for the native engine's CQpd::rfaCategoryId (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace CQpd;

public enum rfaCategoryId
{
    ELEECT = 0,
    RFA_CABLE_TRAY = 1,
    RFA_CABLE_TRAY_FITTING = 2,
    RFA_COMMUNICATION_DEVICE = 3,
    RFA_CONDUIT = 4,
    RFA_CONDUIT_FITTING = 5,
    RFA_DATA_DEVICE = 6,
    RFA_DIFFUSER = 7,
    RFA_DUCT = 8,
    RFA_DUCT_ACC = 9,
    RFA_DUCT_FITTING = 10,
    RFA_ELECTRICAL_EQUIP = 11,
    RFA_ELECTRICAL_FIXTURE = 12,
    RFA_FIRE_ALARM_DEVICE = 13,
    RFA_FLEXDUCT = 14,
    RFA_FLEXPIPE = 15,
    RFA_GENERIC_MODEL = 16,
    RFA_LIGHTING_DEVICE = 17,
    RFA_LIGHTING_FIXTURE = 18,
    RFA_MECHANICAL_EQUIPMENT = 19,
    RFA_NURSE_CALL_DEVICE = 20,
    RFA_PIPE = 21,
    RFA_PIPE_ACC = 22,
    RFA_PIPE_FITTING = 23,
    RFA_PLUMBING_FIXTURE = 24,
    RFA_SECURITY_DEVICE = 25,
    RFA_SPRINKLER = 26,
    RFA_TELEPHONE_DEVICE = 27,
    RFA_WIRE = 28,
    fromPartClass = 29,
}
