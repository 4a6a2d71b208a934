// Stand-in for the native engine's CGmPoint: its coordinates.
public unsafe partial struct CGmPoint
{
    public double x;
    public double y;
    public double z;
}
