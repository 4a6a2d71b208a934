// Names of the Excel export's own columns that are not Revit parameters (kind: editable type mark,
// description, manufacturer, excluded), with the text ids of their shown names (…Res). The text ids'
// numbers are unknown: plain unique numbers, kept above the string table's six-digit QBASE keys, so
// CRevString.localStr gives the default text.
namespace Welvidor.BelviLix
{
    public static class CRevExcelExportNames
    {
        public const string kEditableTypemarkPropName = "EditableTypemark";
        public const string kDescriptionPropName = "Description";
        public const string kManufacturerPropName = "Manufacturer";
        public const string kExcludedPropName = "Excluded";

        public const int kEditableTypemarkPropNameRes = 1004001;
        public const int kDescriptionPropNameRes = 1004002;
        public const int kManufacturerPropNameRes = 1004003;
        public const int kExcludedPropNameRes = 1004004;
    }
}
