using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// Names of the DataStorage elements in which BelviLix keeps its settings in a document.
    /// </summary>
    public static class DataStorageNames
    {
        public const string SchemaProjectId = "SchemaProjectId";
        public const string SchemaProjectMappingTable = "SchemaProjectMappingTable";
        public const string SchematicDeviceGroups = "SchematicDeviceGroups";
        public const string SchematicSymbolGroups = "SchematicSymbolGroups";
        public const string SchematicSheetCreationSettings = "SchematicSheetCreationSettings";
        public const string SheetManagerSettings = "SheetManagerSettings";
        public const string DomWaterDeviceGroups = "DomWaterDeviceGroups";
        public const string DINDomWaterDeviceGroups = "DINDomWaterDeviceGroups";
        public const string VAVZones = "VAVZones";
        public const string FluidTypes = "FluidTypes";
        public const string GasTypes = "GasTypes";
        public const string GasDiversity = "GasDiversity";
        public const string HeatBalancingMethods = "HeatBalancingMethods";
        public const string VentBalancingMethods = "VentBalancingMethods";

        /// <summary>
        /// Creates a DataStorage element with the given name; needs an open transaction.
        /// </summary>
        public static DataStorage Create(Document document, string name)
        {
            DataStorage storage = DataStorage.Create(document);
            storage.Name = name;
            return storage;
        }
    }
}
