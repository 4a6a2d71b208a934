// Stand-in for the native engine's CMrvProject::sizeOptions (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvProject
{
    public enum sizeOptions
    {
    }
}
