// Stand-in for MrvNative's native engine reads of a project's product dataset (plain): the stand-in project holds no dataset, so tables come back empty and lookups find nothing.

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

    /// <summary>True when the project's dataset has the product family of the part class as a dry valve.</summary>
    internal static bool isDryValve(CMrvProject* prj, CQpd.partClassId partClass, string productFamilyId)
    {
        return false;
    }

    /// <summary>
    /// The zone valve data the project's dataset has for the product family: its type
    /// (0 none, 1 automatic, 2 constant) and the constant outlet pressure range in kPa; false
    /// when the dataset has none.
    /// </summary>
    internal static bool zoneValveData(CMrvProject* prj, string productFamilyId, out int valveType, out double minPressure_kpa, out double maxPressure_kpa)
    {
        valveType = 0;
        minPressure_kpa = 0.0;
        maxPressure_kpa = 0.0;
        return false;
    }

    /// <summary>
    /// The collar of the product's 3D model (qmodel) in the project's dataset: whether it is
    /// adjustable and its length with the allowed range in mm; false when the model has no collar.
    /// </summary>
    internal static bool qmodelCollarData(CMrvProject* prj, string productFamilyId, string productId, out bool adjustable, out double length_mm, out double min_mm, out double max_mm)
    {
        adjustable = false;
        length_mm = 0.0;
        min_mm = 0.0;
        max_mm = 0.0;
        return false;
    }

    /// <summary>
    /// A new coil (heating or cooling) with the nominal values the project's dataset has for the
    /// product, which the caller owns; null when the product has no such coil.
    /// </summary>
    internal static CMrvDeviceCoil* deviceCoil(CMrvProject* prj, string productFamilyId, string productId, CMrvDeviceCoil.coilTypeFlag type)
    {
        return null;
    }

    /// <summary>
    /// The engine's symbol browser for a symbol group, over the window: the chosen symbol is
    /// written to symbol; false when none is chosen (the stand-in has no symbol library to browse).
    /// </summary>
    internal static bool selectSymbol(CMrvProject* prj, int symbolGroup, System.IntPtr hwnd, CMcSymbolModel* symbol)
    {
        return false;
    }

    /// <summary>The id of a symbol model (as findSymbolModel sets it); empty for a model without one.</summary>
    internal static string symbolId(CMcSymbolModel* symbol)
    {
        return symbol == null ? string.Empty : NativeHeap.Get(symbol, "id", string.Empty);
    }
}
