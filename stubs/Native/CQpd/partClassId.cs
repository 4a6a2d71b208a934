// Stand-in for the native engine's CQpd::partClassId (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace CQpd;

// Numbers the add-in ties to a member are kept (see each line); the others sit above every
// part-class number the code uses (up to 1303, and 1001/1002 in QPDPartClass).
public enum partClassId
{
    AIR_HANDLING_UNIT = 2001,
    CABLE_TRAY_FITTING = 2002,
    CABLE_TYPE = 2003,
    CONNECTION_BOX = 2004,
    DM_EXTRACT_AIR_TERMINAL = 2005,
    DM_RETURN_AIR_TERMINAL = 2006,
    DuctFan = 210, // fan part class 210: CRevBOM_common.cs:70, CRevDuctWorkNew.cs:806, "Fan" 210 in CRevClassificationMapVM
    DuctPlug = 2007,
    DuctTap = 2008,
    DuctTbranch = 2009,
    DuctXbranch = 2010,
    DuctYbranch = 2011,
    EQUIPMENT_TAGS = 2012,
    LE_ANGLE = 2013,
    LE_SEGMENT = 2014,
    OPEN_SINGLE_FLUIDPART_CONNECTOR = 2015,
    PART_CLASS_RADIATOR_ELECTRICAL = 2016,
    PART_CLASS_RADIATOR_WATER = 2017,
    PART_GRDIFFUSER_RETURN = 2018,
    PART_GRDIFFUSER_SUPPLY = 2019,
    PCI_CISFB_CODE = 2020,
    PCI_FLOOR_HEATING_DEVICE = 2021,
    PCI_HEATING_WALL_OR_CEILING = 2022,
    PCI_HSWSTAT = 317, // CRevSubstation sets it; "Substation" 317 in CRevClassificationMapVM
    PCI_MIXING_VALVE = 2023,
    PCI_PIPE_DEVICE = 2024,
    PC_BENDRADIUS = 2025,
    PC_COUNTERFLANGE = 2026,
    PC_EXPSLIPJOINT = 2027,
    PC_ElecElement = 2028,
    PC_FOUNTAIN = 2029,
    PC_MULTIWAYFITTING = 2030,
    PC_OUTDOORWELL = 353, // CRevOutdoorWell.cs:21-22, CRevSewer.cs:189 (outdoor wells are class 353)
    PC_ROUNDDUCTCONNECTOR = 2031,
    PC_SHUNT = 2032,
    PC_THREEWAYVALVE = 2033,
    PC_UNKONWNCOMP = 2034,
    PC_WATERCONNECTOR = 2035,
    PID_RADIATOR = 301, // CRevProduct.cs:230-232 (301/302 are CRevRadiator), CRevRadiator sets PID_RADIATOR; "Heating radiator" 301
    PID_SHUNT_UNIT = 2036,
    PID_VALVE_CONTROL = 303, // CRevRadiator.cs:260-269 attached class 303, :317 its code class; "Radiator valve" 303
    PID_WATER_RADIATOR = 302, // CRevProduct.cs:230-232, CRevWaterRadiator sets PID_WATER_RADIATOR; "Hot water radiator" 302
    PIR_CustomerConnection = 2037,
    PTYPE_BOILER = 2038,
    PTYPE_POV = 2039,
    RadiatorECCALLpartType = 2040,
    THERMOSTAT = 2041,
    WIRE = 2042,
    WaterCloset = 2043,
    air_handling_unitDuctFitPartType = 2044,
    pcDuctElbow = 2045,
    pcDuctPlug = 2046,
    pcDuctReducer = 2047,
    pcDuctTap = 2048,
    pcDuctTbranch = 2049,
    pcDuctUnion = 2050,
    pcDuctXbranch = 2051,
    pcDuctYbranch = 2052,
    pcE_D_Single = 2053,
    pcID_BeamRadiator = 401, // CRevCoolingBeam.cs:13 "401 ContinuousHeatBeam"
    pcID_DualDuctTransition = 2054,
    pcID_Elbow = 2055,
    pcID_FanCoil = 402, // CRevFanCoilUnit.cs:15 "402 FanCoil"
    pcID_FlowDamper = 2056,
    pcID_PressureGauge = 2057,
    pcID_RectangularTransition = 2058,
    pcID_Reducer = 2059,
    pcID_Transition = 2060,
    pcID_TwoCircleDuctTransition = 2061,
    pcP_Device = 2062,
    pcV_Component = 2063,
    pcV_Device = 2064,
    pcW_Device = 2065,
    pcpSprinkler = 2066,
    PART_CLASS_ID_UNKNOWN = 2067,
}
