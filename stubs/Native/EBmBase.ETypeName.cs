// Stand-in for the native engine's EBmBase::ETypeName (object types), which the add-in's C++/CLI code reaches; no engine here.
// The numeric of a type is the Revit category it names: configuration targets store it as a BuiltInCategory
// (CRevParameterConfigTarget.asRfaCategoryTarget) and match it against element categories.
using Autodesk.Revit.DB;

public partial struct EBmBase
{
    public enum ETypeName
    {
        eAirTerminals = (int)BuiltInCategory.OST_DuctTerminal,
        eCableFabricationPart = (int)BuiltInCategory.OST_FabricationContainment,
        eCableTrayBranches = (int)BuiltInCategory.OST_CableTrayFitting,
        eCableTrays = (int)BuiltInCategory.OST_CableTray,
        eCommunicationDevices = (int)BuiltInCategory.OST_CommunicationDevices,
        eConduitRuns = (int)BuiltInCategory.OST_Conduit,
        eConduitRunsBranch_ = (int)BuiltInCategory.OST_ConduitFitting,
        eDataGroups = (int)BuiltInCategory.OST_DataDevices,
        eDuctAirDampers = (int)BuiltInCategory.OST_DuctAccessory,
        eDuctBranches = (int)BuiltInCategory.OST_DuctFitting,
        eDuctFabricationPart = (int)BuiltInCategory.OST_FabricationDuctwork,
        eDuctInsulation_ = (int)BuiltInCategory.OST_DuctInsulations,
        eDuctLining_ = (int)BuiltInCategory.OST_DuctLinings,
        eDucts = (int)BuiltInCategory.OST_DuctCurves,
        eElectricalCircuit_ = (int)BuiltInCategory.OST_ElectricalCircuit,
        eEquipments_ = (int)BuiltInCategory.OST_MechanicalEquipment,
        eEquipments__ = (int)BuiltInCategory.OST_ElectricalEquipment,
        eFIAMDevices = (int)BuiltInCategory.OST_FireAlarmDevices,
        eFixtures_ = (int)BuiltInCategory.OST_PlumbingFixtures,
        eFixtures__ = (int)BuiltInCategory.OST_ElectricalFixtures,
        eFlexDucts = (int)BuiltInCategory.OST_FlexDuctCurves,
        eFlexPipes = (int)BuiltInCategory.OST_FlexPipeCurves,
        EGenericModels_ = (int)BuiltInCategory.OST_GenericModel,
        eHangerFabricationPart = (int)BuiltInCategory.OST_FabricationHangers,
        eLightingDevices__ = (int)BuiltInCategory.OST_LightingDevices,
        eLightingFixtures_ = (int)BuiltInCategory.OST_LightingFixtures,
        ePipeFabricationPart_ = (int)BuiltInCategory.OST_FabricationPipework,
        ePipeInsulations_ = (int)BuiltInCategory.OST_PipeInsulations,
        ePipes = (int)BuiltInCategory.OST_PipeCurves,
        ePipesBranch_ = (int)BuiltInCategory.OST_PipeFitting,
        ePipeValve_ = (int)BuiltInCategory.OST_PipeAccessory,
        eSchematics_ = (int)BuiltInCategory.OST_DetailComponents,
        eSecurityDevices = (int)BuiltInCategory.OST_SecurityDevices,
        eSprinklers_ = (int)BuiltInCategory.OST_Sprinklers,
        eTelephoneDevices = (int)BuiltInCategory.OST_TelephoneDevices,
        eWireGroupName = (int)BuiltInCategory.OST_Wire,
    }
}
