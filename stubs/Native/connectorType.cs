// Stand-in for the native engine's connectorType (enum), which the add-in's C++/CLI code reaches; no engine here.

public enum connectorType
{
    CT_COOLING_RETURN = 0,
    CT_COOLING_SUPPLY = 1,
    CT_DOMESTIC_COLD = 2,
    CT_DOMESTIC_HOT = 3,
    CT_FIRE_PROTECTION = 4,
    CT_FIRE_PROTECTION_2 = 5,
    CT_HEATING_RETURN = 6,
    CT_HEATING_SUPPLY = 7,
    CT_PIPE_2 = 8,
}
