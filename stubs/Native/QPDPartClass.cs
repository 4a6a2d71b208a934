// Stand-in for the native engine's QPDPartClass (part classes under their product-side names).

public static class QPDPartClass
{
    public const CQpd.partClassId PartClassSpringer = CQpd.partClassId.pcpSprinkler;
    public const CQpd.partClassId PartClassBend = CQpd.partClassId.pcDuctElbow;
    public const CQpd.partClassId PartClassIsolationBend = (CQpd.partClassId)1001;
    public const CQpd.partClassId PartClassDynamicBend = (CQpd.partClassId)1002;
}
