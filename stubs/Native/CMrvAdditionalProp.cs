// Stand-in for the native engine's CMrvAdditionalProp (one additional property reference: a property a classification carries), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvAdditionalProp
{
    public CWsz classificationGuid;
    public CWsz propertyGuid;
}
