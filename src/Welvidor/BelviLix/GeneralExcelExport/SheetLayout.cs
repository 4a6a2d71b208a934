/*
 * Turns a filled worksheet into drawing boxes on A4 portrait pages measured in points, and tags
 * each box with its zero-based page. When the columns are too wide for the page, all widths, row
 * heights, font sizes and picture sizes shrink by one common factor. Rows flow down the page and
 * start a new page when they would cross the bottom margin.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;

namespace Welvidor.BelviLix.GeneralExcelExport
{
    /// <summary>
    /// Lays a filled sheet out on A4 portrait pages, in points: its cell texts and pictures, the
    /// columns scaled down to fit the page width, rows moved to a new page when they do not fit.
    /// The PDF and printer exports draw from it.
    /// </summary>
    public class SheetLayout
    {
        /// <summary>
        /// These are the A4 page size in points; the 36-point margin leaves 523 by 770 points to
        /// draw in.
        /// </summary>
        public const float PageWidth = 595f, PageHeight = 842f, Margin = 36f;

        public int PageCount { get; private set; } = 1;

        public List<(int Page, RectangleF Box, string Text, float FontSize, bool Bold)> Texts { get; } = new List<(int, RectangleF, string, float, bool)>();

        public List<(int Page, RectangleF Box, Image Image)> Pictures { get; } = new List<(int, RectangleF, Image)>();

        public SheetLayout(ExcelWorksheet sheet)
        {
            if (sheet.Dimension == null)
                return;
            int rows = sheet.Dimension.End.Row;
            int cols = sheet.Dimension.End.Column;

            // Excel column widths are in characters of about 7 pixels, 0.75 points each.
            var colX = new float[cols + 2];
            // colX[c] is the left edge of column c, and colX[cols + 1] is the right edge of the
            // last column.
            colX[1] = Margin;
            for (int c = 1; c <= cols; c++)
                colX[c + 1] = colX[c] + (float)sheet.Column(c).Width * 5.25f;
            // The scale only shrinks and never enlarges. For example, columns totalling 1046
            // points give a scale of 523 / 1046 = 0.5, so a column of width 10 (52.5 points)
            // becomes 26.25 points.
            float scale = System.Math.Min(1f, (PageWidth - 2 * Margin) / (colX[cols + 1] - Margin));
            for (int c = 1; c <= cols + 1; c++)
                colX[c] = Margin + (colX[c] - Margin) * scale;

            var rowPage = new int[rows + 2];
            var rowY = new float[rows + 2];
            int page = 0;
            float y = Margin;
            for (int r = 1; r <= rows; r++)
            {
                float height = (float)sheet.Row(r).Height * scale;
                // A row at the top of a page stays there even if it is taller than the page, so no
                // empty page is made.
                if (y + height > PageHeight - Margin && y > Margin)
                {
                    page++;
                    y = Margin;
                }
                rowPage[r] = page;
                rowY[r] = y;
                y += height;
            }
            rowY[rows + 1] = y;
            PageCount = page + 1;

            var mergedEnd = new Dictionary<(int, int), int>();
            foreach (string address in sheet.MergedCells.Where(a => a != null))
            {
                var merged = new ExcelAddress(address);
                // Only the end column of each merged range is kept, so a merged text widens across
                // its columns but keeps the height of its own row.
                mergedEnd[(merged.Start.Row, merged.Start.Column)] = merged.End.Column;
            }

            for (int r = 1; r <= rows; r++)
            {
                // The last row of a page, or of the sheet, has no next row top on its page, so its
                // own scaled height is used instead.
                float height = (r < rows && rowPage[r + 1] == rowPage[r] ? rowY[r + 1] : rowY[r] + (float)sheet.Row(r).Height * scale) - rowY[r];
                for (int c = 1; c <= cols; c++)
                {
                    ExcelRange cell = sheet.Cells[r, c];
                    string text = cell.Text;
                    if (string.IsNullOrEmpty(text))
                        continue;
                    int endCol = mergedEnd.TryGetValue((r, c), out int end) ? end : c;
                    var box = new RectangleF(colX[c], rowY[r], colX[System.Math.Min(endCol, cols) + 1] - colX[c], height);
                    Texts.Add((rowPage[r], box, text, cell.Style.Font.Size * scale, cell.Style.Font.Bold));
                }
            }

            foreach (ExcelPicture picture in sheet.Drawings.OfType<ExcelPicture>())
            {
                // Picture anchors are zero-based, hence the + 1, and are clamped to the used
                // cells. Pixels become points at a factor of 0.75, so a 200-pixel image at scale
                // 0.5 is 75 points wide.
                int r = System.Math.Min(picture.From.Row + 1, rows);
                int c = System.Math.Min(picture.From.Column + 1, cols);
                Image image = picture.Image;
                var box = new RectangleF(colX[c], rowY[r], image.Width * 0.75f * scale, image.Height * 0.75f * scale);
                Pictures.Add((rowPage[r], box, image));
            }
        }
    }
}
