// Stand-in for the native engine's MEPPartType (enum of fitting part classes), which the add-in's C++/CLI code reaches; no engine here.

// The numbers are the part classes CRevDetailedElement.fittingPartType gives for a duct
// transition (104) and a conduit transition (733); no class there is a flex duct transition, so
// that member sits above every part-class number the code uses.
public enum MEPPartType
{
    Transition = 104,
    ConduitTransition = 733,
    FlexDuctTransition = 2101,
}
