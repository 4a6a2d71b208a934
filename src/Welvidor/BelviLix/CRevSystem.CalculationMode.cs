using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSystem
    {
        /// <summary>
        /// Sets the calculation level of the system type by its number (the ids of the system type
        /// dialog's calculation mode list).
        /// </summary>
        public static void changeCalculationMode(MEPSystemType type, int mode)
        {
            type.CalculationLevel = (SystemCalculationLevel)mode;
        }
    }
}
