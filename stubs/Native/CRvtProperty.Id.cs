// Stand-in for the native engine's CRvtProperty::Id (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CRvtProperty
{
    public enum Id
    {
        BooleanFlag = 0,
        ELEM_CONDUITS_SPECIAL_CALCULATED_COMBINED_LENGTH = 1,
        ElementId = 2,
        Enabled = 3,
        LegendLink = 4,
        MagiImage = 5,
        Name = 6,
        PartType = 7,
        RvtImage = 8,
        ScopeBox = 9,
    }
}
