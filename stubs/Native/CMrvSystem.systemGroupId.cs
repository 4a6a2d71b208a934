// Stand-in for the native engine's CMrvSystem::systemGroupId (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvSystem
{
    public enum systemGroupId
    {
        DATATELE = 0,
        ELECTRICAL = 1,
        OTHER = 2,
        UNDEFINED = 3,
    }
}
