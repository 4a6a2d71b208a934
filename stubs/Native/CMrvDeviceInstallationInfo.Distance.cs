// Stand-in for the native engine's installation distance, kept in millimetres.

public unsafe partial struct CMrvDeviceInstallationInfo
{
    public struct Distance
    {
        public double mm;

        public double millimeters() => mm;
    }
}
