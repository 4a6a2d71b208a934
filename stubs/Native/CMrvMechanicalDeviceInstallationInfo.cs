// Stand-in for the native engine's CMrvMechanicalDeviceInstallationInfo (installation of an air terminal), which the add-in's C++/CLI code reaches.

public unsafe partial struct CMrvMechanicalDeviceInstallationInfo
{
    public CMrvDeviceInstallationInfo fBase;
    public CMrvSystem* fSystem;
    public double fOffset;
    public bool fInstallEndOfDuct;
    public bool fInstallSideOfDuct;
    public bool fUpArrow;
    public bool fDownArrow;
    public bool fLeftArrow;
    public bool fRightArrow;
    public double fAngle;
    public double fWidth;
    public double fHeight;
    public double fDiameter;
}
