// Stand-in for the native engine's AllocFlag (enum), which the add-in's C++/CLI code reaches; no engine here.

public enum AllocFlag
{
    All = 0,
}
