/*
 * Names the template cells that take the unit's, the project's and the report's values and the
 * preview, beside the captions in GAHUExportLabel. As there, each value equals its name and the
 * cell text. Four air-system groups of ten fields each make up most of the list, and the
 * alphabetical order keeps each group together.
 */
namespace SelvaLin
{
    /// <summary>
    /// The placeholders of the GAHU report template that the unit, project and preview data replace. Each is the text of its template cell.
    /// </summary>
    public static class GAHUExportTopic
    {
        /// <summary>
        /// The unit's depth, height, name and width, named like the LabelAHU captions of the same
        /// names.
        /// </summary>
        public const string AHUDepth = "AHUDepth";
        public const string AHUHeight = "AHUHeight";
        public const string AHUName = "AHUName";
        public const string AHUWidth = "AHUWidth";
        /// <summary>
        /// Author and ClientName, together with Date and the Project fields below, fill the report
        /// header.
        /// </summary>
        public const string Author = "Author";
        public const string ClientName = "ClientName";
        /// <summary>
        /// The six common equipment values.
        /// </summary>
        public const string CommonControlsystem = "CommonControlsystem";
        public const string CommonCooling = "CommonCooling";
        public const string CommonHeater = "CommonHeater";
        public const string CommonHeatexchanger = "CommonHeatexchanger";
        public const string CommonInspection = "CommonInspection";
        public const string CommonOther = "CommonOther";
        /// <summary>
        /// Date has its own caption, LabelDate.
        /// </summary>
        public const string Date = "Date";
        /// <summary>
        /// Exhaust air's ten fields are ConnectionSize, Damper, Filtersection, Flow, Other, Place,
        /// PressureDrop, Side, Silenser and Zoneheater. The extract, outdoor and supply groups use
        /// the same ten suffixes, so a field added to one system has no counterpart in the others
        /// until it is added there as well.
        /// </summary>
        public const string ExhaustAirConnectionSize = "ExhaustAirConnectionSize";
        public const string ExhaustAirDamper = "ExhaustAirDamper";
        public const string ExhaustAirFiltersection = "ExhaustAirFiltersection";
        public const string ExhaustAirFlow = "ExhaustAirFlow";
        public const string ExhaustAirOther = "ExhaustAirOther";
        public const string ExhaustAirPlace = "ExhaustAirPlace";
        public const string ExhaustAirPressureDrop = "ExhaustAirPressureDrop";
        public const string ExhaustAirSide = "ExhaustAirSide";
        public const string ExhaustAirSilenser = "ExhaustAirSilenser";
        public const string ExhaustAirZoneheater = "ExhaustAirZoneheater";
        /// <summary>
        /// Extract air's group.
        /// </summary>
        public const string ExtractAirConnectionSize = "ExtractAirConnectionSize";
        public const string ExtractAirDamper = "ExtractAirDamper";
        public const string ExtractAirFiltersection = "ExtractAirFiltersection";
        public const string ExtractAirFlow = "ExtractAirFlow";
        public const string ExtractAirOther = "ExtractAirOther";
        public const string ExtractAirPlace = "ExtractAirPlace";
        public const string ExtractAirPressureDrop = "ExtractAirPressureDrop";
        public const string ExtractAirSide = "ExtractAirSide";
        public const string ExtractAirSilenser = "ExtractAirSilenser";
        public const string ExtractAirZoneheater = "ExtractAirZoneheater";
        /// <summary>
        /// The one cell filled from the preview rather than from unit or project data.
        /// </summary>
        public const string GAHUPreview = "GAHUPreview";
        /// <summary>
        /// Outdoor air's group.
        /// </summary>
        public const string OutdoorAirConnectionSize = "OutdoorAirConnectionSize";
        public const string OutdoorAirDamper = "OutdoorAirDamper";
        public const string OutdoorAirFiltersection = "OutdoorAirFiltersection";
        public const string OutdoorAirFlow = "OutdoorAirFlow";
        public const string OutdoorAirOther = "OutdoorAirOther";
        public const string OutdoorAirPlace = "OutdoorAirPlace";
        public const string OutdoorAirPressureDrop = "OutdoorAirPressureDrop";
        public const string OutdoorAirSide = "OutdoorAirSide";
        public const string OutdoorAirSilenser = "OutdoorAirSilenser";
        public const string OutdoorAirZoneheater = "OutdoorAirZoneheater";
        /// <summary>
        /// ProjectAddress, ProjectName and ProjectNumber are named like LabelProjectAddress,
        /// LabelProjectName and LabelProjectNumber.
        /// </summary>
        public const string ProjectAddress = "ProjectAddress";
        public const string ProjectName = "ProjectName";
        public const string ProjectNumber = "ProjectNumber";
        /// <summary>
        /// Supply air's group.
        /// </summary>
        public const string SupplyAirConnectionSize = "SupplyAirConnectionSize";
        public const string SupplyAirDamper = "SupplyAirDamper";
        public const string SupplyAirFiltersection = "SupplyAirFiltersection";
        public const string SupplyAirFlow = "SupplyAirFlow";
        public const string SupplyAirOther = "SupplyAirOther";
        public const string SupplyAirPlace = "SupplyAirPlace";
        public const string SupplyAirPressureDrop = "SupplyAirPressureDrop";
        public const string SupplyAirSide = "SupplyAirSide";
        public const string SupplyAirSilenser = "SupplyAirSilenser";
        public const string SupplyAirZoneheater = "SupplyAirZoneheater";
    }
}
