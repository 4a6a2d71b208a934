// Stand-in for the native engine's CMrvSwitchBoard::PanelType (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvSwitchBoard
{
    public enum PanelType
    {
        pt17 = 0,
        pt_null = 1,
    }
}
