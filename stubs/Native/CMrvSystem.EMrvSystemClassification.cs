// Stand-in for the native engine's CMrvSystem::EMrvSystemClassification (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvSystem
{
    public enum EMrvSystemClassification
    {
        essElectrical = 0,
    }
}
