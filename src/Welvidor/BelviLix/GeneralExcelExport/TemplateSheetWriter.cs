/*
 * Stacks the template sheets named by the root's sub-components one below the other in the target
 * sheet, in list order. In each copied block it replaces placeholder texts with that component's
 * pictures and strings. For example, a first part of 5 rows fills rows 1 to 5, and the next part
 * starts at row 6.
 */
using System.Linq;
using OfficeOpenXml;

namespace Welvidor.BelviLix.GeneralExcelExport
{
    /// <summary>
    /// Copies the template sheets a SheetComponent names into one sheet and fills in their
    /// placeholders; shared by the Excel, PDF and printer exports.
    /// </summary>
    public static class TemplateSheetWriter
    {
        /// <summary>
        /// False when the template lacks a named sheet.
        /// </summary>
        public static bool Fill(ExcelPackage template, SheetComponent root, ExcelWorksheet target)
        {
            int targetRow = 1;
            bool columnsSet = false;
            foreach (SheetComponent part in root.SubSheetComponents)
            {
                ExcelWorksheet source = template.Workbook.Worksheets[part.SheetName];
                // A missing sheet stops the copy at once, and any parts already copied stay in the
                // target.
                if (source == null)
                    return false;
                if (source.Dimension == null)
                    continue;

                int rows = source.Dimension.End.Row;
                int cols = source.Dimension.End.Column;
                // Column widths are taken only from the first non-empty part.
                if (!columnsSet)
                {
                    for (int c = 1; c <= cols; c++)
                        target.Column(c).Width = source.Column(c).Width;
                    columnsSet = true;
                }
                source.Cells[1, 1, rows, cols].Copy(target.Cells[targetRow, 1]);
                for (int r = 1; r <= rows; r++)
                    target.Row(targetRow + r - 1).Height = source.Row(r).Height;

                for (int r = targetRow; r < targetRow + rows; r++)
                {
                    for (int c = 1; c <= cols; c++)
                    {
                        ExcelRange cell = target.Cells[r, c];
                        // Only string cells can be placeholders; numbers and empty cells are left
                        // as they are.
                        if (!(cell.Value is string text))
                            continue;
                        // A picture key must match the whole cell text. The text is then cleared,
                        // and the picture is named by key, row and column so that each name is
                        // unique, and anchored at the cell's zero-based row and column.
                        if (part.ReplacePicList.TryGetValue(text, out var image))
                        {
                            cell.Value = null;
                            if (image != null)
                                target.Drawings.AddPicture(text + "_" + r + "_" + c, image).SetPosition(r - 1, 0, c - 1, 0);
                        }
                        else if (part.ReplaceStrList.TryGetValue(text, out string value))
                        {
                            cell.Value = value;
                        }
                        else
                        {
                            // Otherwise each non-empty key found inside the text is replaced in
                            // turn; for example, "Page {P}" with {P} mapped to 3 gives "Page 3".
                            foreach (var pair in part.ReplaceStrList.Where(p => !string.IsNullOrEmpty(p.Key) && text.Contains(p.Key)))
                                text = text.Replace(pair.Key, pair.Value);
                            cell.Value = text;
                        }
                    }
                }
                targetRow += rows;
            }
            return true;
        }
    }
}
