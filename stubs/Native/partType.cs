// Stand-in for the native engine's partType (enum) that a product's QPD part type number is compared with; 0 stays free (unknown family).

public enum partType
{
    PT_ACCESSORY_CIRCUIT = 1,
    PT_BIAS = 2,
    PT_STRAIGHT = 3,
    PT_VALVE_GENERAL = 4,
}
