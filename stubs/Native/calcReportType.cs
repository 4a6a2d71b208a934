// Stand-in for the native engine's calcReportType (enum: the report kinds of the calculations).

public enum calcReportType
{
    PIPE_WORK_WATER_SIZING = 1,
    PROD_UPDT_SUMMARY = 2,
}
