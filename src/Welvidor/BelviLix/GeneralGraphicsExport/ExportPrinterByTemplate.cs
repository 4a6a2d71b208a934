/*
 * Prints a template export on the default printer. The filled sheet is built in memory and laid
 * out by SheetLayout, and the template packages are closed before printing starts. The PrintPage
 * handler is called once per page; it draws that page's texts and then its pictures over them.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using OfficeOpenXml;
using Welvidor.BelviLix.GeneralExcelExport;

namespace Welvidor.BelviLix.GeneralGraphicsExport
{
    /// <summary>
    /// Prints a SheetComponent, filled through an Excel template, on the default printer.
    /// </summary>
    public class ExportPrinterByTemplate
    {
        private readonly string templateFile;
        private readonly SheetComponent sheet;
        private string documentName = string.Empty;

        public ExportPrinterByTemplate(string templateFile, SheetComponent sheet)
        {
            this.templateFile = templateFile;
            this.sheet = sheet;
        }

        public void SetDefaultDocumentName(string name)
        {
            documentName = name;
        }

        /// <summary>
        /// Does nothing when the template cannot be opened or lacks a named sheet.
        /// </summary>
        public void Print()
        {
            if (!File.Exists(templateFile))
                return;
            SheetLayout layout;
            using (var template = new ExcelPackage(new FileInfo(templateFile)))
            using (var filled = new ExcelPackage())
            {
                ExcelWorksheet target = filled.Workbook.Worksheets.Add("Export");
                if (!TemplateSheetWriter.Fill(template, sheet, target))
                    return;
                layout = new SheetLayout(target);
            }

            using (var printDocument = new PrintDocument())
            {
                // The document name stays empty unless SetDefaultDocumentName was called first.
                printDocument.DocumentName = documentName;
                // This counts the pages already printed and picks which layout page the handler
                // draws. For example, with a PageCount of 2, the first call draws page 0 and asks
                // for more, and the second draws page 1 and stops.
                int page = 0;
                printDocument.PrintPage += (s, e) =>
                {
                    Graphics g = e.Graphics;
                    // Points match the layout's units, so the boxes are drawn without any
                    // conversion.
                    g.PageUnit = GraphicsUnit.Point;
                    foreach (var text in layout.Texts)
                    {
                        if (text.Page != page)
                            continue;
                        // A font is made for each text at the layout's scaled size and disposed
                        // right after drawing.
                        using (var font = new Font("Arial", text.FontSize, text.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point))
                            g.DrawString(text.Text, font, Brushes.Black, text.Box);
                    }
                    foreach (var picture in layout.Pictures)
                    {
                        if (picture.Page == page)
                            g.DrawImage(picture.Image, picture.Box);
                    }
                    page++;
                    e.HasMorePages = page < layout.PageCount;
                };
                printDocument.Print();
            }
        }
    }
}
