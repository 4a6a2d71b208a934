using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Part class ids that stand for a Revit built-in category themselves (their value is the
    /// category's), as the schematic tools list them beside the device part classes.
    /// </summary>
    public static class CRevBltInCategory
    {
        public const int BICAT_ELECTRICAL_ELEMENT = (int)BuiltInCategory.OST_Wire;
        public const int BICAT_ELECTRICAL_CIRCUIT = (int)BuiltInCategory.OST_ElectricalCircuit;
        public const int BICAT_ROOM = (int)BuiltInCategory.OST_Rooms;
        public const int BICAT_SPACE = (int)BuiltInCategory.OST_MEPSpaces;
        public const int BICAT_HVAC_ZONE = (int)BuiltInCategory.OST_HVAC_Zones;
        public const int BICAT_PIPE_SYSTEM = (int)BuiltInCategory.OST_PipingSystem;
        public const int BICAT_DUCT_SYSTEM = (int)BuiltInCategory.OST_DuctSystem;
    }
}
