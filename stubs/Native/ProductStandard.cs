// Stand-in for the native engine's ProductStandard (the sewer standards and the appliance types each allows); no engine here.

public static partial class ProductStandard
{
    /// <summary>The stand-in knows the two sewer standards the add-in names (1, the document default, and 2).</summary>
    public static bool isSupportedStandard(int standard)
    {
        return standard == 1 || standard == 2;
    }

    /// <summary>An appliance type is valid for a supported standard when it is a set type (not 0).</summary>
    public static bool returnCheckedStandard(int standard, int applianceType)
    {
        return isSupportedStandard(standard) && applianceType > 0;
    }
}
