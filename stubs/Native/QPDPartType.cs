// Stand-in for the native engine's QPDPartType (part types of a product, plain C++ enum values compared with int part types).

public static class QPDPartType
{
    public const int PartTypeOutlet = 1;
    public const int PartTypeDamper = 2;
    public const int PartTypeDamperResizable = 3;
    public const int PartTypeFanDuct = 4;
    public const int PartTypeResizable = 5;
}
