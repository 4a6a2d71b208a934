// Stand-in for the native engine's CMrvPressureDropOptions (calculation options), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvPressureDropOptions
{
    public int m_calculateWholeSystem;
}
