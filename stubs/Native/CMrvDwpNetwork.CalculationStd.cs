// Stand-in for the native engine's calculation standard setting of a duct network (CMrvDwpNetwork).

public unsafe partial struct CMrvDwpNetwork
{
    public dpCalculationStdId m_calculationStdId;
}
