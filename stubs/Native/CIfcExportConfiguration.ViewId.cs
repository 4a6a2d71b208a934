// Stand-in for the native engine's element id of the view an IFC export configuration exports.

public unsafe partial struct CIfcExportConfiguration
{
    public struct ViewId
    {
        public long m_id;
    }
}
