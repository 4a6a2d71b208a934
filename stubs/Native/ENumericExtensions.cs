// Stand-in for the native engine's F_GetNumeric() on its type and function names, which the add-in's C++/CLI code reaches; no engine here.

public static class ENumericExtensions
{
    /// <summary>The type's numeric (its category number).</summary>
    public static long F_GetNumeric(this EBmBase.ETypeName typeName) => (long)typeName;

    /// <summary>The function's numeric.</summary>
    public static int F_GetNumeric(this EFpBase.EFunctionName functionName) => (int)functionName;
}
