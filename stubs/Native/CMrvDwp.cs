// Stand-in for the native engine's CMrvDwp (a part of a piping or duct calculation network), which the add-in's C++/CLI code reaches.

public unsafe partial struct CMrvDwp
{
    public CMrvXwp xwp;
}
