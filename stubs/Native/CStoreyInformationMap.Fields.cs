// Stand-in for the native engine's CStoreyInformationMap: a Revit level (platform storey) mapped to an IFC storey, names, guids and positions.

public unsafe partial struct CStoreyInformationMap
{
    public CWsz m_platformName;
    public CWsz m_ifcName;
    public CWsz m_platformGuid;
    public CWsz m_ifcGuid;
    public double m_platformPosX;
    public double m_platformPosY;
    public double m_platformPosZ;
    public double m_ifcPosX;
    public double m_ifcPosY;
    public double m_ifcPosZ;
}
