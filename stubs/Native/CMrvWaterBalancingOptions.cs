// Stand-in for the native engine's CMrvWaterBalancingOptions (calculation options), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvWaterBalancingOptions
{
    public int m_calculateWholeSystem;
}
