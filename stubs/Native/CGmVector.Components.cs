// Stand-in for the native engine's CGmVector: its components.
public unsafe partial struct CGmVector
{
    public double x;
    public double y;
    public double z;
}
