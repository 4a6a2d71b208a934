// Stand-in for the native engine's calculation standard setting of a piping network (CMrvPwpNetwork).

public unsafe partial struct CMrvPwpNetwork
{
    public dpCalculationStdId m_calculationStdId;
}
