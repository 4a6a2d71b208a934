/*
 * Builds a one-sheet workbook from an Excel template: TemplateSheetWriter copies and fills the
 * template's named sheets into a new sheet, which is then saved to the given file. Each outcome is
 * reported as a RetError value rather than as an exception.
 */
using System.IO;
using OfficeOpenXml;

namespace Welvidor.BelviLix.GeneralExcelExport
{
    /// <summary>
    /// Writes a SheetComponent through an Excel template into a new workbook of one sheet.
    /// </summary>
    public class ExportExcelByTemplate
    {
        public enum RetError
        {
            OPERATION_SUCCEED,
            OPEN_TEMPLATE_FAILED,
            TEMPLATE_SHEET_MISSING,
            SAVE_FAILED,
        }

        private readonly string templateFile;
        private readonly SheetComponent sheet;

        public ExportExcelByTemplate(string templateFile, SheetComponent sheet)
        {
            this.templateFile = templateFile;
            this.sheet = sheet;
        }

        public RetError SaveAs(string fileName, string sheetName)
        {
            if (!File.Exists(templateFile))
                return RetError.OPEN_TEMPLATE_FAILED;
            try
            {
                using (var template = new ExcelPackage(new FileInfo(templateFile)))
                using (var output = new ExcelPackage())
                {
                    // An exception from opening the template, adding this sheet or filling it is
                    // caught by the outer handler and reported as OPEN_TEMPLATE_FAILED.
                    ExcelWorksheet target = output.Workbook.Worksheets.Add(sheetName);
                    if (!TemplateSheetWriter.Fill(template, sheet, target))
                        return RetError.TEMPLATE_SHEET_MISSING;
                    try
                    {
                        output.SaveAs(new FileInfo(fileName));
                    }
                    catch (System.Exception)
                    {
                        // Only a failure while writing the output file is reported as SAVE_FAILED.
                        return RetError.SAVE_FAILED;
                    }
                }
            }
            catch (System.Exception)
            {
                return RetError.OPEN_TEMPLATE_FAILED;
            }
            return RetError.OPERATION_SUCCEED;
        }
    }
}
