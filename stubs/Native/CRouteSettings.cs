// Stand-in for the native engine's CRouteSettings (how a device is piped to its main pipe), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CRouteSettings
{
    public PipeType m_route;
    public DeviceType m_deviceType;
    public ConnectionType m_redundancy;
    public ConnectionType m_connection;
    public bool m_multi;
    public bool m_danish;
    public double m_D;
    public double m_H;
    public double m_L;
    public bool m_useExactL;

    public void setRoute(PipeType route) => m_route = route;

    public DeviceType getDeviceType() => m_deviceType;

    public void setDeviceType(DeviceType type) => m_deviceType = type;

    public void setConnectionRedundancyType(ConnectionType type) => m_redundancy = type;

    public void setD(double d) => m_D = d;

    public void setH(double h) => m_H = h;

    public void setL(double l) => m_L = l;

    public void setUseExactL(bool use) => m_useExactL = use;

    public bool ExactL() => m_useExactL;

    public bool IsConnectionDirect() => !m_multi && !m_danish && (m_redundancy & ConnectionType.CONNECTION_REDUNDANCY_DIRECT) != 0;

    public bool IsConnectionSingle() => !m_multi && !m_danish && (m_redundancy & ConnectionType.CONNECTION_REDUNDANCY_DIRECT) == 0;

    public bool IsConnectionDanish() => m_danish;

    public bool IsConnectionMultiDirect() => m_multi && (m_redundancy & ConnectionType.CONNECTION_REDUNDANCY_DIRECT) != 0;

    public bool IsConnectionMultiSingle() => m_multi && (m_redundancy & ConnectionType.CONNECTION_REDUNDANCY_DIRECT) == 0;
}
