// Stand-in for NativeBom's report engine functions (plain); the native engine can't be had.

internal static unsafe partial class NativeBom
{
    /// <summary>The project's property array of the id (the properties its shared parameters are made of); null when the project has none.</summary>
    internal static MrvBOM.CBomPropertyArray* getPropertyArray(CMrvProject* prj, int arrayId)
    {
        return prj == null ? null : NativeHeap.GetPtr<MrvBOM.CBomPropertyArray>(prj, "propertyArray" + arrayId);
    }
}
