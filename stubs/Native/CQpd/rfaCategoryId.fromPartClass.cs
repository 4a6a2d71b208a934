// Stand-in for the native engine's CQpd::rfaCategoryId fromPartClass(partClassId) (the family category a part class is made in), called as rfaCategoryId.fromPartClass.

namespace CQpd;

public static class rfaCategoryIdFunctions
{
    extension(rfaCategoryId)
    {
        public static rfaCategoryId fromPartClass(partClassId pcId)
        {
            switch (pcId)
            {
                case partClassId.CABLE_TRAY_FITTING: return rfaCategoryId.RFA_CABLE_TRAY_FITTING;
                case partClassId.CABLE_TYPE:
                case partClassId.WIRE: return rfaCategoryId.RFA_WIRE;
                case partClassId.CONNECTION_BOX:
                case partClassId.PC_ElecElement:
                case partClassId.pcE_D_Single: return rfaCategoryId.RFA_ELECTRICAL_FIXTURE;
                case partClassId.DM_EXTRACT_AIR_TERMINAL:
                case partClassId.DM_RETURN_AIR_TERMINAL:
                case partClassId.PART_GRDIFFUSER_RETURN:
                case partClassId.PART_GRDIFFUSER_SUPPLY: return rfaCategoryId.RFA_DIFFUSER;
                case partClassId.DuctFan:
                case partClassId.pcID_FlowDamper:
                case partClassId.pcV_Component: return rfaCategoryId.RFA_DUCT_ACC;
                case partClassId.DuctPlug:
                case partClassId.DuctTap:
                case partClassId.DuctTbranch:
                case partClassId.DuctXbranch:
                case partClassId.DuctYbranch:
                case partClassId.PC_ROUNDDUCTCONNECTOR:
                case partClassId.air_handling_unitDuctFitPartType:
                case partClassId.pcDuctElbow:
                case partClassId.pcDuctPlug:
                case partClassId.pcDuctReducer:
                case partClassId.pcDuctTap:
                case partClassId.pcDuctTbranch:
                case partClassId.pcDuctUnion:
                case partClassId.pcDuctXbranch:
                case partClassId.pcDuctYbranch:
                case partClassId.pcID_DualDuctTransition:
                case partClassId.pcID_Elbow:
                case partClassId.pcID_RectangularTransition:
                case partClassId.pcID_Reducer:
                case partClassId.pcID_Transition:
                case partClassId.pcID_TwoCircleDuctTransition: return rfaCategoryId.RFA_DUCT_FITTING;
                case partClassId.OPEN_SINGLE_FLUIDPART_CONNECTOR:
                case partClassId.PC_COUNTERFLANGE:
                case partClassId.PC_EXPSLIPJOINT:
                case partClassId.PC_MULTIWAYFITTING:
                case partClassId.PC_WATERCONNECTOR: return rfaCategoryId.RFA_PIPE_FITTING;
                case partClassId.PCI_MIXING_VALVE:
                case partClassId.PC_THREEWAYVALVE:
                case partClassId.PID_VALVE_CONTROL:
                case partClassId.pcID_PressureGauge: return rfaCategoryId.RFA_PIPE_ACC;
                case partClassId.WaterCloset:
                case partClassId.PC_FOUNTAIN:
                case partClassId.PC_OUTDOORWELL: return rfaCategoryId.RFA_PLUMBING_FIXTURE;
                case partClassId.pcpSprinkler: return rfaCategoryId.RFA_SPRINKLER;
                case partClassId.AIR_HANDLING_UNIT:
                case partClassId.PART_CLASS_RADIATOR_ELECTRICAL:
                case partClassId.PART_CLASS_RADIATOR_WATER:
                case partClassId.PCI_FLOOR_HEATING_DEVICE:
                case partClassId.PCI_HEATING_WALL_OR_CEILING:
                case partClassId.PCI_PIPE_DEVICE:
                case partClassId.PC_SHUNT:
                case partClassId.PID_RADIATOR:
                case partClassId.PID_SHUNT_UNIT:
                case partClassId.PID_WATER_RADIATOR:
                case partClassId.PTYPE_BOILER:
                case partClassId.RadiatorECCALLpartType:
                case partClassId.pcID_BeamRadiator:
                case partClassId.pcID_FanCoil:
                case partClassId.pcP_Device:
                case partClassId.pcV_Device:
                case partClassId.pcW_Device: return rfaCategoryId.RFA_MECHANICAL_EQUIPMENT;
                default: return rfaCategoryId.RFA_GENERIC_MODEL;
            }
        }
    }
}
