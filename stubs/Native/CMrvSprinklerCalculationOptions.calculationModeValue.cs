// Stand-in for the native engine's CMrvSprinklerCalculationOptions::calculationModeValue (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvSprinklerCalculationOptions
{
    public enum calculationModeValue
    {
        sprayFlow = 0,
    }
}
