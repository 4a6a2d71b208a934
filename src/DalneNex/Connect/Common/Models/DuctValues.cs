/*
 * Holder for the supply and extract airflows and for the supply, extract, outdoor and exhaust
 * pressure drops, all stored as whole numbers.
 */
namespace DalneNex.Connect.Common.Models
{
    public class DuctValues
    {
        public int SupplyAirflow { get; set; }

        public int SupplyPressureDrop { get; set; }

        public int ExtractAirflow { get; set; }

        public int ExtractPressureDrop { get; set; }

        public int OutdoorPressureDrop { get; set; }

        public int ExhaustPressureDrop { get; set; }
    }


}
