// Stand-in for the native engine's mrvCalculationSet (enum), which the add-in's C++/CLI code reaches; no engine here.

public enum mrvCalculationSet
{
    MMF_U_IS_TEMPORARY_PRODUCT = 0,
}
