// Stand-in for the native engine's CMrvDwpNetwork::dpCalculationStdId (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvDwpNetwork
{
    public enum dpCalculationStdId
    {
    }
}
