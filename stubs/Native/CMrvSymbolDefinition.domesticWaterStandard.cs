// Stand-in for the native engine's CMrvSymbolDefinition::domesticWaterStandard (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvSymbolDefinition
{
    public enum domesticWaterStandard
    {
        finnish = 0,
    }
}
