// Stand-in for the native engine's CMrvPipeSizingOptions (pipe sizing options), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvPipeSizingOptions
{
    public int m_calculateWholeSystem;
    public mrvNetwork.calculationRange calculationRange;
}
