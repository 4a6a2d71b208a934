// Stand-in for the native engine's fitting data of a pipe series (CQpdFittingData) as the engine's module functions reach it; no engine here.
using System;

internal static unsafe partial class mrvModule
{
    /// <summary>
    /// Adds one fitting to the series' fitting data: its routing group, family and type, product
    /// id and the size range (mm) it is used for.
    /// </summary>
    internal static void fda_add(CQpdFittingDataArray* array, CQpdPipeSeries* series, int groupType, string familyName, string typeName, string productId, double minSize_mm, double maxSize_mm)
    {
        void* data = NativeHeap.Alloc(1);
        NativeHeap.SetPtr(data, "series", series);
        NativeHeap.Set(data, "groupType", groupType);
        NativeHeap.Set(data, "familyName", familyName ?? string.Empty);
        NativeHeap.Set(data, "typeName", typeName ?? string.Empty);
        NativeHeap.Set(data, "productId", productId ?? string.Empty);
        NativeHeap.Set(data, "minSize", minSize_mm);
        NativeHeap.Set(data, "maxSize", maxSize_mm);
        NativeArrays.Add((CObjArray*)array, data);
    }
}
