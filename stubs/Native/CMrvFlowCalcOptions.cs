// Stand-in for the native engine's CMrvFlowCalcOptions (sewer flow calculation options), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvFlowCalcOptions
{
    public mrvNetwork.calculationRange calculationRange;
}
