// Stand-in for the native engine's list of storey mappings of an IFC export configuration.

public unsafe partial struct CIfcExportConfiguration
{
    public struct MapList
    {
        public int Count;
        public CStoreyInformationMap** items;

        public CStoreyInformationMap* this[int index] => items[index];
    }
}
