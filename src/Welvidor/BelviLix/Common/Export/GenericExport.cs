/*
 * Exports a titled table of string values through a workbook template to PDF, to Excel or to a
 * printer. Each export first copies the template to a temporary .xlsx file. On the copy it writes
 * the title, the two header rows and the scaled column widths into the first sheet, and one
 * placeholder token per column into row 1 of the second sheet. It then builds a SheetComponent
 * tree that maps those tokens to the values row by row and hands the file and the tree to the
 * matching exporter. The temporary copy is deleted in a finally block whatever the outcome.
 */
using System;
using System.IO;
using OfficeOpenXml;

using System.Collections.Generic;
using System.Linq;

using Welvidor.BelviLix.GeneralExcelExport;
using Welvidor.BelviLix.GeneralPDFExport;
using Welvidor.BelviLix.GeneralGraphicsExport;

namespace Welvidor.BelviLix.Common.Export
{
    public class GenericExport
    {
        /// <summary>
        /// The defaults put the title on row 2 and the headers on rows 3 and 4, starting at column
        /// 1. They name the template sheets Header and Data, and stretch narrow column sets to fill
        /// a width of 130.
        /// </summary>
        public GenericExport(List<GenericExportColumn> columns, List<string> data, string title, string templateFile)
        {
            TemplateFilePath = templateFile;
            TemplateHeaderSheetName = "Header";
            TemplateDataSheetName = "Data";
            this.columnList = columns;
            this.valueList = data;
            this.documentTitle = title;

            StartDocumentTitleRow = 2;
            StartColumn = 1;
            StartHeaderRow = 3;
            OnePageWidth = 130;
            StretchColumnSizeAutomatically = true;
        }

        public string TemplateFilePath { get; private set; }
        public double OnePageWidth { get; set; }
        public int StartDocumentTitleRow { get; set; }
        public int StartHeaderRow { get; set; }
        public int StartColumn { get; set; }
        public bool StretchColumnSizeAutomatically { get; set; }
        public string TemplateHeaderSheetName { get; set; }
        public string TemplateDataSheetName { get; set; }

        /// <summary>
        /// Returns MissingTemplate when the template cannot be copied or the PDF exporter cannot
        /// open it, and Failed for any other exporter error. A failure to delete the temporary copy
        /// is ignored.
        /// </summary>
        public ExportStatusCode ExportToPdf(string fileName)
        {
            var tempFileName = CreateDynamicExcelTemplate();

            if (string.IsNullOrEmpty(tempFileName))
            {
                return ExportStatusCode.MissingTemplate;
            }

            try
            {
                var sheetComp = CreateSheetComponent();
                var exportPDFTemplate = new ExportPDFByTemplate(tempFileName, sheetComp);
                exportPDFTemplate.SetImageTop(true);

                var ret = exportPDFTemplate.SaveAs(fileName);

                if (ret == ExportPDFByTemplate.RetError.OPERATION_SUCCEED)
                {
                    return ExportStatusCode.Succeed;
                }
                else if (ret == ExportPDFByTemplate.RetError.OPEN_TEMPLATE_FAILED)
                {
                    return ExportStatusCode.MissingTemplate;
                }
                else
                {
                    return ExportStatusCode.Failed;
                }
            }
            finally
            {
                try
                {
                    File.Delete(tempFileName);
                }
                catch (System.Exception) { }
            }
        }

        /// <summary>
        /// Same flow as ExportToPdf, with sheetName passed on to the Excel exporter.
        /// </summary>
        public ExportStatusCode ExportToExcel(string fileName, string sheetName)
        {
            var tempFileName = CreateDynamicExcelTemplate();

            if (string.IsNullOrEmpty(tempFileName))
            {
                return ExportStatusCode.MissingTemplate;
            }

            try
            {
                var sheetComp = CreateSheetComponent();
                var exportExcelTemplate = new ExportExcelByTemplate(tempFileName, sheetComp);

                var ret = exportExcelTemplate.SaveAs(fileName, sheetName);

                if (ret == ExportExcelByTemplate.RetError.OPERATION_SUCCEED)
                {
                    return ExportStatusCode.Succeed;
                }
                else if (ret == ExportExcelByTemplate.RetError.OPEN_TEMPLATE_FAILED)
                {
                    return ExportStatusCode.MissingTemplate;
                }
                else
                {
                    return ExportStatusCode.Failed;
                }
            }
            finally
            {
                try
                {
                    File.Delete(tempFileName);
                }
                catch (System.Exception) { }
            }
        }

        /// <summary>
        /// Reports Succeed whenever Print returns without throwing. An exception from the printer
        /// propagates after the temporary file has been deleted.
        /// </summary>
        public ExportStatusCode Print(string documentName)
        {
            var tempFileName = CreateDynamicExcelTemplate();
            
            if (string.IsNullOrEmpty(tempFileName))
            {
                return ExportStatusCode.MissingTemplate;
            }

            try
            {
                var sheetComp = CreateSheetComponent();
                var exportPrinter = new ExportPrinterByTemplate(tempFileName, sheetComp);
                exportPrinter.SetDefaultDocumentName(documentName);

                exportPrinter.Print();

                return ExportStatusCode.Succeed;
            }
            finally
            {
                try
                {
                    File.Delete(tempFileName);
                }
                catch (System.Exception) { }
            }
        }

        /// <summary>
        /// Rounds a width against steps of 1/7 for widths of 1 and above, or 1/12 below 1, and then
        /// adds back the rounded remainder. For example, 10 gives pixel 9.29 and remainder 0.71,
        /// which rounds to an extra 5/7, for a result of about 10.71. A width of 0 gives pixel 0
        /// and returns 0.
        /// </summary>
        private static double GetTrueColumnWidth(double width)
        {
            var pixel = 1.0;

            if (width >= 1)
            {
                pixel = Math.Round((Math.Round(7 * (width - 0.0), 0) - 5) / 7, 2);
            }
            else
            {
                pixel = Math.Round((Math.Round(12 * (width - 0.0), 0) - Math.Round(5 * width, 0)) / 12, 2);
            }

            var pecent = width - pixel;
            var excePixel = 0.0;

            if (width >= 1)
            {
                excePixel = Math.Round(7 * pecent - 0.0, 0) / 7;
            }
            else
            {
                excePixel = Math.Round(12 * pecent - 0.0, 0) / 12;
            }

            if (pixel > 0)
            {
                return width + excePixel;
            }

            return 0;
        }

        /// <summary>
        /// Returns null when the template copy fails, which callers report as MissingTemplate.
        /// Otherwise it returns the path of a GUID-named copy in the temp folder, which is left
        /// unmodified when the workbook has no sheets.
        /// </summary>
        private string CreateDynamicExcelTemplate()
        {
            var orgFile = TemplateFilePath;
            string copyFileName = Guid.NewGuid().ToString() + ".xlsx";
            var tempPath = Path.GetTempPath();
            var path = Path.Combine(tempPath, copyFileName);

            try
            {
                File.Copy(orgFile, path);
            }
            catch (System.Exception)
            {
                return null; 
            }

            FileInfo existingFile = new FileInfo(path);
            ExcelPackage excelPackage = new ExcelPackage(existingFile);
            
            if (excelPackage.Workbook.Worksheets.Count > 0)
            {
                ExcelWorksheet sheet = excelPackage.Workbook.Worksheets[1];
                if (sheet == null)
                {
                    return null;
                }

                // Columns are scaled by one common factor only when their lengths sum to less than
                // OnePageWidth. Lengths 20, 30 and 15 sum to 65, so with a width of 130 each one
                // is doubled; wider sets keep their own lengths.
                double totalLength = 0;
                foreach (var column in columnList)
                {
                    totalLength += column.Length;
                }

                double lengthRate = 1;
                if (StretchColumnSizeAutomatically && totalLength < OnePageWidth)
                {
                    lengthRate = OnePageWidth / totalLength;
                }

                // The title cell spans from StartColumn to the column numbered by the column
                // count, for example columns 1 to 5 for five columns at the default start.
                sheet.Cells[StartDocumentTitleRow, StartColumn, StartDocumentTitleRow, columnList.Count()].Merge = true;
                sheet.Cells[StartDocumentTitleRow, StartColumn].Value = documentTitle;

                int addCol = 0;
                foreach (var column in columnList)
                {
                    // Each column writes its first header line on StartHeaderRow and its second on
                    // the row below.
                    sheet.Cells[StartHeaderRow, StartColumn + addCol].Value = column.HeaderName1;
                    sheet.Cells[StartHeaderRow + 1, StartColumn + addCol].Value = column.HeaderName2;
                    double rateLength = lengthRate * column.Length;
                    sheet.Column(StartColumn + addCol).Width = GetTrueColumnWidth(rateLength);

                    addCol++;
                }

                var sheetData = excelPackage.Workbook.Worksheets[2];
                if (sheetData == null)
                {
                    return null;
                }

                // Row 1 of the data sheet gets one placeholder per column: "[10]" for the first,
                // "[11]" for the second, and so on. CreateSheetComponent builds the same tokens to
                // map each value into place.
                for (int iCol = 0; iCol < columnList.Count; iCol++)
                {
                    var replaceString = "[1" + iCol.ToString() + "]";
                    sheetData.Cells[1, StartColumn + iCol].Value = replaceString;
                }

                excelPackage.Save();
            }

            return path;
        }

        /// <summary>
        /// Builds a root component whose first child is the header sheet, with no replacements,
        /// followed by one data-sheet component per row of values.
        /// </summary>
        private SheetComponent CreateSheetComponent()
        {
            var excelSheet = new SheetComponent();
            var sheetHeader = new SheetComponent();

            sheetHeader.SheetName = TemplateHeaderSheetName;
            excelSheet.SubSheetComponents.Add(sheetHeader);

            var sheetData = new SheetComponent();
            sheetData.SheetName = TemplateDataSheetName;
            int colCount = 0;
            int colIndex = 0;
            // Values are read row by row in chunks of the column count. With 3 columns, values a
            // to f give rows {[10]=a, [11]=b, [12]=c} and {[10]=d, [11]=e, [12]=f}. A component is
            // added only when its row is complete, so the number of values is expected to be a
            // multiple of the column count.
            for (int i = 0; i < valueList.Count; i++)
            {
                string value = valueList[i];
                string replaceText = "[1" + colIndex + "]";
                sheetData.ReplaceStrList.Add(replaceText, value);
                colCount++;

                if (colCount % columnList.Count == 0)
                {
                    colIndex = 0;
                    excelSheet.SubSheetComponents.Add(sheetData);
                    sheetData = new SheetComponent();
                    sheetData.SheetName = TemplateDataSheetName;
                }
                else
                {
                    colIndex++;
                }                
            }

            return excelSheet;
        }

        /// <summary>
        /// Set only by the constructor. The column list fixes both the header layout and the row
        /// width used to split valueList.
        /// </summary>
        private List<GenericExportColumn> columnList = null;
        private List<string> valueList = null;
        private string documentTitle = null;
    }
}
