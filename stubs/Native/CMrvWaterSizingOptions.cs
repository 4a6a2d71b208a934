// Stand-in for the native engine's CMrvWaterSizingOptions (domestic water sizing options), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvWaterSizingOptions
{
    public int rangeCalculation;
}
