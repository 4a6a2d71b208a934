// Stand-in for the native engine's CMrvPipeBalancingOptions (calculation options), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvPipeBalancingOptions
{
    public int m_calculateWholeSystem;
}
