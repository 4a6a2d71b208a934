// Stand-in for the native engine's CMrvPwp (a part of a piping or duct calculation network), which the add-in's C++/CLI code reaches.

public unsafe partial struct CMrvPwp
{
    public CMrvXwp xwp;
}
