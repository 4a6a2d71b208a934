/*
 * Renders a template export to a PDF file. The template is filled into an in-memory sheet and laid
 * out by SheetLayout; then one A4 page is added per layout page, and each text and picture is
 * drawn on its page. A missing template sheet is reported as TEMPLATE_SHEET_MISSING. Other
 * failures up to the layout are reported as OPEN_TEMPLATE_FAILED, and failures while drawing or
 * saving as SAVE_FAILED.
 */
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using Welvidor.BelviLix.GeneralExcelExport;

namespace Welvidor.BelviLix.GeneralPDFExport
{
    /// <summary>
    /// Writes a SheetComponent through an Excel template into a PDF file.
    /// </summary>
    public class ExportPDFByTemplate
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
        /// <summary>
        /// It is false by default, so pictures are drawn first and the texts over them.
        /// </summary>
        private bool imageTop;

        public ExportPDFByTemplate(string templateFile, SheetComponent sheet)
        {
            this.templateFile = templateFile;
            this.sheet = sheet;
        }

        /// <summary>
        /// True draws the pictures over the cell texts, false under them.
        /// </summary>
        public void SetImageTop(bool top)
        {
            imageTop = top;
        }

        public RetError SaveAs(string fileName)
        {
            if (!File.Exists(templateFile))
                return RetError.OPEN_TEMPLATE_FAILED;
            SheetLayout layout;
            try
            {
                using (var template = new ExcelPackage(new FileInfo(templateFile)))
                using (var filled = new ExcelPackage())
                {
                    ExcelWorksheet target = filled.Workbook.Worksheets.Add("Export");
                    if (!TemplateSheetWriter.Fill(template, sheet, target))
                        return RetError.TEMPLATE_SHEET_MISSING;
                    layout = new SheetLayout(target);
                }
            }
            catch (System.Exception)
            {
                return RetError.OPEN_TEMPLATE_FAILED;
            }

            try
            {
                // This process-wide PdfSharp setting makes Arial come from the installed Windows
                // fonts.
                GlobalFontSettings.UseWindowsFontsUnderWindows = true;
                using (var document = new PdfDocument())
                {
                    var pages = new List<XGraphics>();
                    // All pages and their XGraphics objects are made up front, so texts and
                    // pictures can be drawn on any page in list order.
                    for (int i = 0; i < layout.PageCount; i++)
                    {
                        PdfPage page = document.AddPage();
                        page.Width = XUnit.FromPoint(SheetLayout.PageWidth);
                        page.Height = XUnit.FromPoint(SheetLayout.PageHeight);
                        pages.Add(XGraphics.FromPdfPage(page));
                    }
                    if (!imageTop)
                        DrawPictures(layout, pages);
                    foreach (var text in layout.Texts)
                    {
                        var font = new XFont("Arial", text.FontSize, text.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
                        // Each text is inset 1 point from the left edge of its box and centred
                        // vertically in the row height.
                        pages[text.Page].DrawString(text.Text, font, XBrushes.Black,
                            new XRect(text.Box.X + 1, text.Box.Y, text.Box.Width, text.Box.Height), XStringFormats.CenterLeft);
                    }
                    if (imageTop)
                        DrawPictures(layout, pages);
                    // Each page's graphics object is disposed before the document is saved.
                    pages.ForEach(g => g.Dispose());
                    document.Save(fileName);
                }
            }
            catch (System.Exception)
            {
                return RetError.SAVE_FAILED;
            }
            return RetError.OPERATION_SUCCEED;
        }

        private static void DrawPictures(SheetLayout layout, List<XGraphics> pages)
        {
            foreach (var picture in layout.Pictures)
            {
                // Each System.Drawing image is written as PNG to a memory stream, rewound, and
                // loaded from it by PdfSharp; its box is already in points.
                using (var stream = new MemoryStream())
                {
                    picture.Image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    stream.Position = 0;
                    XImage image = XImage.FromStream(stream);
                    pages[picture.Page].DrawImage(image, new XRect(picture.Box.X, picture.Box.Y, picture.Box.Width, picture.Box.Height));
                }
            }
        }
    }
}
