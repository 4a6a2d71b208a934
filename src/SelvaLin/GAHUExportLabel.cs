/*
 * Names the template cells that hold fixed captions, while GAHUExportTopic names the cells that
 * hold values. Each constant's value equals its name and must equal the cell text exactly, so
 * neither can be respelled without changing the template.
 */
namespace SelvaLin
{
    /// <summary>
    /// The placeholders of the GAHU report template that the localized labels replace. Each is the text of its template cell.
    /// </summary>
    public static class GAHUExportLabel
    {
        /// <summary>
        /// Captions for the unit's sizes, name, place and side.
        /// </summary>
        public const string LabelAHUDepth = "LabelAHUDepth";
        public const string LabelAHUHeight = "LabelAHUHeight";
        public const string LabelAHUName = "LabelAHUName";
        public const string LabelAHUPlace = "LabelAHUPlace";
        public const string LabelAHUSide = "LabelAHUSide";
        /// <summary>
        /// One caption for each face in AHUSideEnum except Unknow.
        /// </summary>
        public const string LabelAHUSideBack = "LabelAHUSideBack";
        public const string LabelAHUSideBottom = "LabelAHUSideBottom";
        public const string LabelAHUSideFront = "LabelAHUSideFront";
        public const string LabelAHUSideLeft = "LabelAHUSideLeft";
        public const string LabelAHUSideRight = "LabelAHUSideRight";
        public const string LabelAHUSideTop = "LabelAHUSideTop";
        public const string LabelAHUWidth = "LabelAHUWidth";
        /// <summary>
        /// Captions of the report header, with LabelDate and the LabelProject group further down
        /// the list.
        /// </summary>
        public const string LabelAuthor = "LabelAuthor";
        public const string LabelClientName = "LabelClientName";
        /// <summary>
        /// Captions of the six common equipment fields, named like the six Common values in
        /// GAHUExportTopic.
        /// </summary>
        public const string LabelCommonControlsystem = "LabelCommonControlsystem";
        public const string LabelCommonCooling = "LabelCommonCooling";
        public const string LabelCommonHeater = "LabelCommonHeater";
        public const string LabelCommonHeatexchanger = "LabelCommonHeatexchanger";
        public const string LabelCommonInspection = "LabelCommonInspection";
        public const string LabelCommonOther = "LabelCommonOther";
        /// <summary>
        /// Captions of a connection's flow, flow unit, pressure drop and size: one set, not one for
        /// each air system.
        /// </summary>
        public const string LabelConnectionFlow = "LabelConnectionFlow";
        public const string LabelConnectionFlowUnit = "LabelConnectionFlowUnit";
        public const string LabelConnectionPressureDrop = "LabelConnectionPressureDrop";
        public const string LabelConnectionSize = "LabelConnectionSize";
        /// <summary>
        /// LabelDamper, LabelFiltersection, LabelOther, LabelSilenser and LabelZoneheater are named
        /// like the field suffixes of each air system's group in GAHUExportTopic.
        /// </summary>
        public const string LabelDamper = "LabelDamper";
        public const string LabelDate = "LabelDate";
        /// <summary>
        /// Names of the air systems, one for each AHUSystemEnum member.
        /// </summary>
        public const string LabelExhaustAir = "LabelExhaustAir";
        public const string LabelExtractAir = "LabelExtractAir";
        public const string LabelFiltersection = "LabelFiltersection";
        public const string LabelGAHU = "LabelGAHU";
        public const string LabelGAHUEquiptment = "LabelGAHUEquiptment";
        public const string LabelGAHUPosition = "LabelGAHUPosition";
        public const string LabelGAHUView = "LabelGAHUView";
        public const string LabelOther = "LabelOther";
        public const string LabelOutdoorAir = "LabelOutdoorAir";
        public const string LabelProjectAddress = "LabelProjectAddress";
        public const string LabelProjectInformation = "LabelProjectInformation";
        public const string LabelProjectName = "LabelProjectName";
        public const string LabelProjectNumber = "LabelProjectNumber";
        public const string LabelSilenser = "LabelSilenser";
        public const string LabelSupplyAir = "LabelSupplyAir";
        public const string LabelZoneheater = "LabelZoneheater";
        /// <summary>
        /// The only constant here without the Label prefix.
        /// </summary>
        public const string ReportTitle = "ReportTitle";
    }
}
