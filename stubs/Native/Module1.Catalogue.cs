// Stand-in for the native engine's catalogue reads: the symbol database's groups of a serie and the flexible pipe series of a flexible pipe type; no engine here.
using System.Collections.Generic;

internal unsafe partial class Module1
{
    /// <summary>The symbol groups (id and name) the database holds for the serie; none in the stand-in unless set.</summary>
    internal static Dictionary<short, string> symbolGroupsOfSerie(CMcSymbolDb* symbolDb, string serie)
    {
        return NativeHeap.Get<Dictionary<short, string>>(symbolDb, "groups_" + serie) ?? new Dictionary<short, string>();
    }

    /// <summary>
    /// The catalogue's flexible pipe series of the type: (nominal size [mm], length [mm], length
    /// tolerance [mm]) per hose; none in the stand-in unless set.
    /// </summary>
    internal static List<System.Tuple<int, float, float>> flexPipeSeries(string flexPipeTypeName)
    {
        return NativeHeap.Get<List<System.Tuple<int, float, float>>>(null, "flexPipeSeries_" + flexPipeTypeName) ?? new List<System.Tuple<int, float, float>>();
    }
}
