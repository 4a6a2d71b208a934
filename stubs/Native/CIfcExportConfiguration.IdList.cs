// Stand-in for the native engine's list of parameter configuration ids of an IFC export configuration.

public unsafe partial struct CIfcExportConfiguration
{
    public struct IdList
    {
        public int Count;
        public int* items;

        public int this[int index] => items[index];
    }
}
