// Stand-in for the native engine's CMrvSwitchBoard::PanelClass (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvSwitchBoard
{
    public enum PanelClass
    {
        UPSTYPE = 0,
    }
}
