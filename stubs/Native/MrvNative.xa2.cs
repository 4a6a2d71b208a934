// Stand-in for MrvNative's native engine reads of a project's dataset tables for curve dialogs (plain): the stand-in project is empty, so each table comes back empty and no installation method is set.

internal static unsafe partial class MrvNative
{
    /// <summary>The insulation series the project's dataset allows for the group's curves (a new array the caller owns).</summary>
    internal static CQpdInsuSeriesArray* insulationSeries(CMrvProject* prj, CMrvVariableData.groupFlag group)
    {
        return NativeHeap.New<CQpdInsuSeriesArray>();
    }

    /// <summary>The sizing methods the project's dataset has for the group's curves (a new array the caller owns).</summary>
    internal static CMrvSizingMethodArray* sizingMethods(CMrvProject* prj, CMrvVariableData.groupFlag group)
    {
        return NativeHeap.New<CMrvSizingMethodArray>();
    }

    /// <summary>The installation codes with their descriptions the project's dataset has for the group (a new set the caller owns).</summary>
    internal static CQpdVariableSet* installationCodes(CMrvProject* prj, CMrvVariableData.groupFlag group)
    {
        return NativeHeap.New<CQpdVariableSet>();
    }

    /// <summary>The installation code variable data the project's dataset has for the group (new data the caller owns).</summary>
    internal static CMrvVariableData* installationCodeData(CMrvProject* prj, CMrvVariableData.groupFlag group)
    {
        return NativeHeap.New<CMrvVariableData>();
    }

    /// <summary>
    /// The installation method and reference method the project's dataset sets for an
    /// installation code and conductor arrangement; false when the dataset sets none.
    /// </summary>
    internal static bool activeInstallationMethod(CMrvProject* prj, string installationCode, int conductorArrangement, out string methodNumber, out string referenceMethod)
    {
        methodNumber = null;
        referenceMethod = null;
        return false;
    }
}
