// Stand-in for the native engine's CCommandWrapper::AdditionalPropsId (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CCommandWrapper
{
    public enum AdditionalPropsId
    {
        APID_ALL = 0,
    }
}
