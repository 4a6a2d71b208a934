// Stand-in for the native engine's CMrvDeviceInstallationInfo (where and on which systems a device is installed), which the add-in's C++/CLI code reaches.

public unsafe partial struct CMrvDeviceInstallationInfo
{
    public Distance m_offset;
    public double m_ductOffset;
    public bool m_endOfDuct;
    public CMrvSystem* m_system0;
    public CMrvSystem* m_system1;
    public CMrvSystem* m_system2;
    public CMrvSystem* m_system3;
    public CMrvSystem* m_elecSystem;

    public Distance offset() => m_offset;

    public CMrvSystem* system(int index) => index switch { 0 => m_system0, 1 => m_system1, 2 => m_system2, 3 => m_system3, _ => null };
}
