// Stand-in for the native engine's CMrvSprinklerCalculationOptions::drySystemOptions (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvSprinklerCalculationOptions
{
    public enum drySystemOptions
    {
        expansionPressureType = 0,
    }
}
