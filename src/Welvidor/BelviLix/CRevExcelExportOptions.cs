

/*
 * Settings read by exportData: the target file path, whether only the first table is written,
 * whether an existing file blocks the export, and an optional cell number format.
 */
namespace Welvidor.BelviLix
{
    public class CRevExcelExportOptions
    {
        public string targetPath { get; set; }
        public bool oneSheetOnly { get; set; }
        public bool doNotOverwriteData { get; set; }

        public string numberFormat { get; set; }

    }
}
