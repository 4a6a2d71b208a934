// Stand-in for the native engine's product collar data (the Q-model of a product with a duct collar); no engine here: the data is what the project keeps for the product.

internal static unsafe partial class NativeMethods
{
    /// <summary>
    /// The collar of the product in the project (mm): false when the product has no collar.
    /// </summary>
    internal static bool productCollarData(CMrvProject* project, string productId, out bool adjustable, out double diameter, out double width, out double height, out double length, out double lengthMin, out double lengthMax)
    {
        string key = "collar:" + (productId ?? string.Empty) + ":";
        adjustable = NativeHeap.Get<bool>(project, key + "adjustable");
        diameter = NativeHeap.Get<double>(project, key + "diameter");
        width = NativeHeap.Get<double>(project, key + "width");
        height = NativeHeap.Get<double>(project, key + "height");
        length = NativeHeap.Get<double>(project, key + "length");
        lengthMin = NativeHeap.Get<double>(project, key + "lengthMin");
        lengthMax = NativeHeap.Get<double>(project, key + "lengthMax");
        return project != null && (diameter > 0 || (width > 0 && height > 0));
    }
}
