using System.Linq;

namespace Welvidor.BelviLix
{
    ///<summary> Static class containing names for Revit plugin setttings.</summary>
    public static class CRevSettingNames
    {
        /// <summary> Element id.</summary>
        public static readonly string TargetElementId = "TargetElementId";

        /// <summary> Target object id, i.e. object id used to identify the te object.</summary>
        public static readonly string TargetUniqueId = "TargetUniqueId";

        /// <summary> Name of the tag creator, e.g. SimpleTagCreator, SpaceTagCreator </summary>
        public static readonly string TagCreator = "TagCreator";

        ///<summary>Revit IFC EXPORT settings name</summary> 
        public static readonly string IfcExportConfigs = "IfcExportConfigs";

        ///<summary>IFC EXPORT SPACE settings name</summary>
        public static readonly string IfcSpaceExportConfig = "IfcSpaceExportConfig";

        ///<summary>Revit BoQExportConfigs EXPORT settings name</summary> 
        public static readonly string BoMExportConfigs = "BoMExportConfigs";

        ///<summary>Setting name to store user defined bcf list of topic types </summary>
        public static readonly string BcfTopicTypes = "MC_TopicTypes_";

        ///<summary>Setting name to store user defined bcf list of topic statuses </summary>
        public static readonly string BcfTopicStatus = "MC_TopicStatus_";

        /// <summary>
        /// These four keys use underscores, while the schematic and acoustics keys use spaces. Each
        /// key is matched character for character, so keep the existing spelling and case when you
        /// add related keys.
        /// </summary>
        public static readonly string PipeDuctOffset = "Pipe_Duct_Offset";
        public static readonly string PipeDuctDiameter = "Pipe_Duct_Diameter";
        public static readonly string PipeDuctWidth = "Pipe_Duct_Width";
        public static readonly string PipeDuctHeight = "Pipe_Duct_Height";

        /// <summary>
        /// There is one key per system type, each holding that system's chosen design standard.
        /// Renaming a value leaves saved projects with an entry that the code no longer finds, so
        /// those projects fall back to whatever the reader uses when a key is absent.
        /// </summary>
        public static readonly string VentStandardSetting = "VentStandard";
        public static readonly string PipingStandardSetting = "PipingStandard";
        public static readonly string DomesticWaterStandardSetting = "DomesticWaterStandard";
        public static readonly string CirculationWaterStandardSetting = "CirculationWaterStandard";
        /// <summary>
        /// The stored string keeps a "Setting" suffix that the other standard keys do not have.
        /// Match the string exactly as written, because projects that are already saved look the
        /// value up under this name.
        /// </summary>
        public static readonly string SewerStandardSetting = "SewerStandardSetting";
        /// <summary>
        /// The member name says Sprinkler but the stored key is "SprinklerWaterStandard". Code and
        /// saved data agree only on the string, so rename the member freely but never the value.
        /// </summary>
        public static readonly string SprinklerStandardSetting = "SprinklerWaterStandard";
        public static readonly string GasStandardSetting = "GasStandard";
        /// <summary>
        /// This is a separate key from the sprinkler standard, so disabling calculation data does
        /// not clear the stored standard.
        /// </summary>
        public static readonly string SprinklerCalculationDataDisabled = "SprinklerCalculationDataDisabled";

        /// <summary> Setting name to control whether ducts/pipes use zeta values for fittings </summary>
        public static readonly string UseZetaValue = "UseZetaValueForFitting";

        /// <summary> Setting to include drawn root length for wire cable calc </summary>
        public static readonly string IncludeDrawnRootLength = "IncludeDrawnRootLengthForWire";

        /// <summary> Setting to include length from packet start to panel for wire cable calc </summary>
        public static readonly string IsIncludeLenFromPacketStartToPanel = "IsIncludeLenFromPacketStartToPanel";

        /// <summary> Setting to enable simplified air duct and pipe pressure drop allocation </summary>
        public static readonly string SimplifiedDpCalculationEnabled = "SimplifiedDpCalculationEnabled";

        /// <summary>
        /// The stored value is read and written through this name. Changing the string breaks the
        /// link to the settings already saved in project files.
        /// </summary>
        public static readonly string ProjectFolderSettings = "ProjectFolderSettings";

        // Schematic settings

        public static readonly string SchemaLinkedProjects = "MC Linked Projects";

        /// <summary> Setting to store schematic link data.</summary>
        public static readonly string SchemaLinkedElementData = "MC Schematic Linked Element Data";

        /// <summary> Setting to store project id.</summary>
        public static readonly string SchemaProjectId = "MC Schematic Project Id";

        /// <summary>
        /// This key is only the generic word "Options" with the "MC " prefix and a space. Any new
        /// key must not reuse this text, or it will read or overwrite the same stored entry.
        /// </summary>
        public static readonly string Options = "MC Options";
        /// <summary>
        /// This key has no "MC " prefix, unlike the neighbouring option keys. Keep it that way so
        /// existing data still resolves.
        /// </summary>
        public static readonly string OPRSetting = "OPRSetting";

        // Space adjustments.

        /// <summary> Space supply air adjustment step.</summary>
        public static readonly string supplyAdjustment = "MC Supply Adjustment";

        /// <summary> Space exhaust air adjustment step.</summary>
        public static readonly string exhaustAdjustment = "MC Exhaust Adjustment";

        /// <summary> Room guid.</summary>
        public static readonly string spaceRoomGuid = "spaceRoomGuid";

        /// <summary> Original space area.</summary>
        public static readonly string spaceSpaceOrigArea = "spaceSpaceOrigArea";

        /// <summary> Original space volume.</summary>
        public static readonly string spaceSpaceOrigVolume = "spaceSpaceOrigVolume";

        /// <summary> Original space perimeter.</summary>
        public static readonly string spaceSpaceOrigPerimeter = "spaceSpaceOrigPerimeter";

        // Acoustics settings.

        /// <summary> LwA value conversion limit filter.</summary>
        public static readonly string SoundLevelFilter = "MC Sound Level Filter";

        /// <summary> Use Room Attenuation setting value.</summary>
        public static readonly string UseRoomAttenuation = "MC Use Room Attenuation";

        /// <summary> xml element for pressure df ratio settings.</summary>
        public static readonly string PressureDropCategorySettings = "MC pressure drop categories";

        /// <summary>
        /// The value contains spaces and lowercase words. It must stay exactly as written to match
        /// entries that are already stored.
        /// </summary>
        public static readonly string UserSharedParamFiles = "MC user shared parameter files";

        /// <summary>
        /// These keys are kept as a pair and written separately. Keep both names stable together.
        /// </summary>
        public static readonly string PFVFamilyVersion = "PFVFamilyVersion";
        public static readonly string PFVFamilyType = "PFVFamilyType";

        /// <summary>
        /// All keys are static readonly strings rather than constants. Callers therefore read the
        /// value at run time and do not embed it.
        /// </summary>
        public static readonly string DesignDataStorage = "DesignDataStorage";

        // Schematic flow and node settings.
        /// <summary>Settings for flow arrow directions.</summary>
        public static readonly string FlowDirections = "MC Flow Directions";

        /// <summary>Settings for through and end node flow direction.</summary>
        public static readonly string RiserUnion = "MC Riser Union";

        /// <summary>Settings for schematic supply and exhaust air flow direction.</summary>
        public static readonly string NodeFlowDirection = "MC Node Flow Direction";

        // Schematic symbol folder settings
        public static readonly string ProjectSymbolFolder = "ProjectSymbolFolder";
        /// <summary>
        /// This key is separate from ProjectSymbolFolder. Both names must stay distinct strings so
        /// the override does not replace the base folder entry.
        /// </summary>
        public static readonly string SymbolFolderOverride = "SymbolFolderOverride";

        /// <summary>
        /// The stored key is the same as the member name. Renaming the member with a refactoring
        /// tool must not change the string.
        /// </summary>
        public static readonly string SchematicModelSheetCreationSettings = "SchematicModelSheetCreationSettings";

        /// <summary>
        /// This is a separate key from the model sheet settings, so the two settings are stored and
        /// read independently.
        /// </summary>
        public static readonly string SchematicPrintoutsCreationSettings = "SchematicPrintoutsCreationSettings";

        /// <summary> Setting to control height difference between segments in schematic diagram. </summary>

        public static readonly string SegmentHeightDiff = "SegmentHeightDiff";
    }
}
