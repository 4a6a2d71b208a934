// Stand-in for the native engine's CMrvStatus::TraceMessages (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvStatus
{
    public enum TraceMessages
    {
        TRACE_MSG_INF_PRESSURE_CHANGED_TO_COLD_WATER_VALUE = 0,
        TRACE_MSG_INF_PRESSURE_LOSS_IN_OUTLET_CALCULATED = 1,
    }
}
