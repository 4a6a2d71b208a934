// Stand-in for the native engine's qPipeSubTypeParamId (enum: pipe part sub types compared with an int sub type); 0 stays free (none).

public enum qPipeSubTypeParamId
{
    MIVER_T42_SIZING_TYPE_HEADER = 1,
}
