// Stand-in for the native engine's CMrvSprinklerCalculationOptions::pressureModeValue (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvSprinklerCalculationOptions
{
    public enum pressureModeValue
    {
        feedPointPressure = 0,
        maximumPressure = 1,
        pumpPressure = 2,
    }
}
