// Stand-in for the native engine's CMrvPwpNetwork::dpCalculationStdId (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvPwpNetwork
{
    public enum dpCalculationStdId
    {
    }
}
