// Stand-in for the native engine's CMrvDwpNetwork (a duct calculation network), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvDwpNetwork
{
    public CMrvXwpNetwork xnet;
}
