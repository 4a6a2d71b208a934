/*
 * Gives typed access to localized strings: each static property looks up the resource whose key
 * equals its own name, through one shared ResourceManager made on first use, in the language that
 * Culture selects. No string is cached here, so every read does a fresh lookup, and a change to
 * Culture applies from the next read on. A key found in no resource set gives null rather than an
 * error.
 */
using System.Globalization;
using System.Resources;

namespace NorroVan
{
    /// <summary>
    /// The NorroVan strings, read from NorroVanRes.resx.
    /// </summary>
    internal static class NorroVanRes
    {
        /// <summary>
        /// Stays null until ResourceManager is first read; nothing else assigns it.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// The base name must equal the namespace-qualified name of the embedded resources built
        /// from NorroVanRes.resx, or the first GetString throws MissingManifestResourceException.
        /// Satellite assemblies for other languages are found relative to this assembly. Loaded
        /// resource sets are cached inside the manager, so later lookups do not reload them.
        /// </summary>
        internal static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("NorroVan.NorroVanRes", typeof(NorroVanRes).Assembly);

        /// <summary>
        /// Null by default, in which case GetString uses the current thread's UI culture. A lookup
        /// that fails in a specific culture falls back to its parent culture and then to the
        /// neutral resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property name and its key are the same literal. Renaming one without the other, in
        /// code or in the resx, makes the property return null instead of failing at build time.
        /// </summary>
        internal static string AHUExcel_LabelAHUDepth => ResourceManager.GetString("AHUExcel_LabelAHUDepth", Culture);
        internal static string AHUExcel_LabelAHUHeight => ResourceManager.GetString("AHUExcel_LabelAHUHeight", Culture);
        internal static string AHUExcel_LabelAHUName => ResourceManager.GetString("AHUExcel_LabelAHUName", Culture);
        internal static string AHUExcel_LabelAHUPlace => ResourceManager.GetString("AHUExcel_LabelAHUPlace", Culture);
        internal static string AHUExcel_LabelAHUSide => ResourceManager.GetString("AHUExcel_LabelAHUSide", Culture);
        internal static string AHUExcel_LabelAHUSideBack => ResourceManager.GetString("AHUExcel_LabelAHUSideBack", Culture);
        internal static string AHUExcel_LabelAHUSideBottom => ResourceManager.GetString("AHUExcel_LabelAHUSideBottom", Culture);
        internal static string AHUExcel_LabelAHUSideFront => ResourceManager.GetString("AHUExcel_LabelAHUSideFront", Culture);
        internal static string AHUExcel_LabelAHUSideLeft => ResourceManager.GetString("AHUExcel_LabelAHUSideLeft", Culture);
        internal static string AHUExcel_LabelAHUSideRight => ResourceManager.GetString("AHUExcel_LabelAHUSideRight", Culture);
        internal static string AHUExcel_LabelAHUSideTop => ResourceManager.GetString("AHUExcel_LabelAHUSideTop", Culture);
        internal static string AHUExcel_LabelAHUWidth => ResourceManager.GetString("AHUExcel_LabelAHUWidth", Culture);
        internal static string AHUExcel_LabelAuthor => ResourceManager.GetString("AHUExcel_LabelAuthor", Culture);
        internal static string AHUExcel_LabelClientName => ResourceManager.GetString("AHUExcel_LabelClientName", Culture);
        /// <summary>
        /// ResourceManager matches keys case-sensitively by default (IgnoreCase is false), so the
        /// resx entries must keep this exact casing, lower-case second words included.
        /// </summary>
        internal static string AHUExcel_LabelCommonControlsystem => ResourceManager.GetString("AHUExcel_LabelCommonControlsystem", Culture);
        internal static string AHUExcel_LabelCommonCooling => ResourceManager.GetString("AHUExcel_LabelCommonCooling", Culture);
        internal static string AHUExcel_LabelCommonHeater => ResourceManager.GetString("AHUExcel_LabelCommonHeater", Culture);
        internal static string AHUExcel_LabelCommonHeatexchanger => ResourceManager.GetString("AHUExcel_LabelCommonHeatexchanger", Culture);
        internal static string AHUExcel_LabelCommonInspection => ResourceManager.GetString("AHUExcel_LabelCommonInspection", Culture);
        internal static string AHUExcel_LabelCommonOther => ResourceManager.GetString("AHUExcel_LabelCommonOther", Culture);
        internal static string AHUExcel_LabelConnectionFlow => ResourceManager.GetString("AHUExcel_LabelConnectionFlow", Culture);
        internal static string AHUExcel_LabelConnectionPressureDrop => ResourceManager.GetString("AHUExcel_LabelConnectionPressureDrop", Culture);
        internal static string AHUExcel_LabelConnectionSize => ResourceManager.GetString("AHUExcel_LabelConnectionSize", Culture);
        internal static string AHUExcel_LabelDamper => ResourceManager.GetString("AHUExcel_LabelDamper", Culture);
        internal static string AHUExcel_LabelDate => ResourceManager.GetString("AHUExcel_LabelDate", Culture);
        /// <summary>
        /// The air-stream labels here and the UI_Equipment…AirHeader strings further down are
        /// separate keys, so editing one set in the resx leaves the other unchanged.
        /// </summary>
        internal static string AHUExcel_LabelExhaustAir => ResourceManager.GetString("AHUExcel_LabelExhaustAir", Culture);
        internal static string AHUExcel_LabelExtractAir => ResourceManager.GetString("AHUExcel_LabelExtractAir", Culture);
        internal static string AHUExcel_LabelFiltersection => ResourceManager.GetString("AHUExcel_LabelFiltersection", Culture);
        internal static string AHUExcel_LabelGAHU => ResourceManager.GetString("AHUExcel_LabelGAHU", Culture);
        internal static string AHUExcel_LabelGAHUEquiptment => ResourceManager.GetString("AHUExcel_LabelGAHUEquiptment", Culture);
        internal static string AHUExcel_LabelGAHUPosition => ResourceManager.GetString("AHUExcel_LabelGAHUPosition", Culture);
        internal static string AHUExcel_LabelGAHUView => ResourceManager.GetString("AHUExcel_LabelGAHUView", Culture);
        internal static string AHUExcel_LabelOther => ResourceManager.GetString("AHUExcel_LabelOther", Culture);
        internal static string AHUExcel_LabelOutdoorAir => ResourceManager.GetString("AHUExcel_LabelOutdoorAir", Culture);
        internal static string AHUExcel_LabelProjectAddress => ResourceManager.GetString("AHUExcel_LabelProjectAddress", Culture);
        internal static string AHUExcel_LabelProjectInformation => ResourceManager.GetString("AHUExcel_LabelProjectInformation", Culture);
        internal static string AHUExcel_LabelProjectName => ResourceManager.GetString("AHUExcel_LabelProjectName", Culture);
        internal static string AHUExcel_LabelProjectNumber => ResourceManager.GetString("AHUExcel_LabelProjectNumber", Culture);
        internal static string AHUExcel_LabelSilenser => ResourceManager.GetString("AHUExcel_LabelSilenser", Culture);
        internal static string AHUExcel_LabelSupplyAir => ResourceManager.GetString("AHUExcel_LabelSupplyAir", Culture);
        internal static string AHUExcel_LabelZoneheater => ResourceManager.GetString("AHUExcel_LabelZoneheater", Culture);
        internal static string AHUExcel_ReportTitle => ResourceManager.GetString("AHUExcel_ReportTitle", Culture);
        /// <summary>
        /// The two find-and-replace strings are separate keys, one for the message text and one for
        /// its title, looked up independently.
        /// </summary>
        internal static string FindAndReplaceMessageContext => ResourceManager.GetString("FindAndReplaceMessageContext", Culture);
        internal static string FindAndReplaceMessageTitle => ResourceManager.GetString("FindAndReplaceMessageTitle", Culture);
        /// <summary>
        /// Each message is returned as the raw resx text; any formatting or value insertion happens
        /// in the caller.
        /// </summary>
        internal static string UI_AHUNameEmpty => ResourceManager.GetString("UI_AHUNameEmpty", Culture);
        internal static string UI_AHUNameInvaid => ResourceManager.GetString("UI_AHUNameInvaid", Culture);
        internal static string UI_AHUSizeOutRange => ResourceManager.GetString("UI_AHUSizeOutRange", Culture);
        internal static string UI_CannotFindExcelTemplate => ResourceManager.GetString("UI_CannotFindExcelTemplate", Culture);
        internal static string UI_CannotPickDuct => ResourceManager.GetString("UI_CannotPickDuct", Culture);
        internal static string UI_EquipmentExhaustAirHeader => ResourceManager.GetString("UI_EquipmentExhaustAirHeader", Culture);
        internal static string UI_EquipmentExtractAirHeader => ResourceManager.GetString("UI_EquipmentExtractAirHeader", Culture);
        internal static string UI_EquipmentOutdoorAirHeader => ResourceManager.GetString("UI_EquipmentOutdoorAirHeader", Culture);
        internal static string UI_EquipmentSupplyAirHeader => ResourceManager.GetString("UI_EquipmentSupplyAirHeader", Culture);
        internal static string UI_GAHUExcelExportFailed => ResourceManager.GetString("UI_GAHUExcelExportFailed", Culture);
        /// <summary>
        /// The four UI_InheritSpaces_ keys are independent lookups, one per property (Area, Level,
        /// Name, Number).
        /// </summary>
        internal static string UI_InheritSpaces_Area => ResourceManager.GetString("UI_InheritSpaces_Area", Culture);
        internal static string UI_InheritSpaces_Level => ResourceManager.GetString("UI_InheritSpaces_Level", Culture);
        internal static string UI_InheritSpaces_Name => ResourceManager.GetString("UI_InheritSpaces_Name", Culture);
        internal static string UI_InheritSpaces_Number => ResourceManager.GetString("UI_InheritSpaces_Number", Culture);
        internal static string UI_NoGAHUWarning => ResourceManager.GetString("UI_NoGAHUWarning", Culture);
        internal static string UI_NotUniqueGAHU => ResourceManager.GetString("UI_NotUniqueGAHU", Culture);
        internal static string UI_PickDuctForGAHU => ResourceManager.GetString("UI_PickDuctForGAHU", Culture);
        internal static string UI_PickGAHU => ResourceManager.GetString("UI_PickGAHU", Culture);
        internal static string UI_PickGAHU_UpdateNCC => ResourceManager.GetString("UI_PickGAHU_UpdateNCC", Culture);
        /// <summary>
        /// The UI_Title_ keys come in threes (Create, Naming, SelectType) for each of 3D views,
        /// ceiling plans, drafting views and floor plans. A further view kind needs its own three
        /// keys in the resx and a property for each here.
        /// </summary>
        internal static string UI_Title_3DViews_Create => ResourceManager.GetString("UI_Title_3DViews_Create", Culture);
        internal static string UI_Title_3DViews_Naming => ResourceManager.GetString("UI_Title_3DViews_Naming", Culture);
        internal static string UI_Title_3DViews_SelectType => ResourceManager.GetString("UI_Title_3DViews_SelectType", Culture);
        internal static string UI_Title_CeilingPlans_Create => ResourceManager.GetString("UI_Title_CeilingPlans_Create", Culture);
        internal static string UI_Title_CeilingPlans_Naming => ResourceManager.GetString("UI_Title_CeilingPlans_Naming", Culture);
        internal static string UI_Title_CeilingPlans_SelectType => ResourceManager.GetString("UI_Title_CeilingPlans_SelectType", Culture);
        internal static string UI_Title_DraftingViews_Create => ResourceManager.GetString("UI_Title_DraftingViews_Create", Culture);
        internal static string UI_Title_DraftingViews_Naming => ResourceManager.GetString("UI_Title_DraftingViews_Naming", Culture);
        internal static string UI_Title_DraftingViews_SelectType => ResourceManager.GetString("UI_Title_DraftingViews_SelectType", Culture);
        internal static string UI_Title_FloorPlans_Create => ResourceManager.GetString("UI_Title_FloorPlans_Create", Culture);
        internal static string UI_Title_FloorPlans_Naming => ResourceManager.GetString("UI_Title_FloorPlans_Naming", Culture);
        internal static string UI_Title_FloorPlans_SelectType => ResourceManager.GetString("UI_Title_FloorPlans_SelectType", Culture);
        internal static string UI_Unapply_Warning_ChangeDocument => ResourceManager.GetString("UI_Unapply_Warning_ChangeDocument", Culture);
        internal static string UI_Warning_Title => ResourceManager.GetString("UI_Warning_Title", Culture);
        internal static string ViewManagerActiveViewNotDelete => ResourceManager.GetString("ViewManagerActiveViewNotDelete", Culture);
        /// <summary>
        /// DataGridBaseVm appends a space and the primary view's name to this text in a dependent
        /// row's Dependency cell. The translated value must therefore read as a prefix.
        /// </summary>
        internal static string ViewManagerDuplcateDependentOn => ResourceManager.GetString("ViewManagerDuplcateDependentOn", Culture);
        /// <summary>
        /// DataGridBaseVm writes this text into the Dependency cell of each row whose primary view
        /// is not found in the grid.
        /// </summary>
        internal static string ViewManagerDuplicateIndependentKey => ResourceManager.GetString("ViewManagerDuplicateIndependentKey", Culture);
        /// <summary>
        /// DataGridBaseVm writes this text into the Dependency cell of a row when it processes a
        /// row that depends on it.
        /// </summary>
        internal static string ViewManagerDuplicatePrimayKey => ResourceManager.GetString("ViewManagerDuplicatePrimayKey", Culture);
        internal static string ViewManagerReplaceAllKey => ResourceManager.GetString("ViewManagerReplaceAllKey", Culture);
    }
}
