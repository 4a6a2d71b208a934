/*
 * Moves tabular data between .xlsx files, via EPPlus, and an IDataAdapter. The status property
 * records the outcome of the most recent call. Each call first resets status to notsuccess, then
 * sets a specific error code or success before returning, so the bool result is true exactly when
 * status is success. If the adapter or EPPlus throws, the exception propagates and status stays
 * notsuccess. On import, row 1 of a sheet becomes the column names; on export, the column names
 * are written to row 1, so the two methods use the same layout.
 */
using System.Data;
using System.IO;
using OfficeOpenXml;

namespace Welvidor.BelviLix
{
    public class CRevExcelImportExport : IRevExcelImportExport
    {
        private ExcelIOError m_status;

        public CRevExcelImportExport()
        {
            m_status = ExcelIOError.notsuccess;
        }

        public virtual ExcelIOError status
        {
            get
            {
                return m_status;
            }
        }

        /// <summary>
        /// Reads every worksheet of the workbook into a table of the same name (first row gives
        /// the column names) and hands the set to the adapter's Update.
        /// </summary>
        public virtual bool importData(string path, IDataAdapter paramterData)
        {
            // Resetting first keeps a success from an earlier call from being reported after a new
            // failure.
            m_status = ExcelIOError.notsuccess;
            if (!File.Exists(path))
            {
                m_status = ExcelIOError.fileNotExist_i;
                return false;
            }
            DataSet ds = new DataSet();
            FileStream stream;
            try
            {
                // FileShare.Read lets other readers share the file, but opening fails with
                // IOException when another process holds it open for writing. That case is
                // reported as allredyOpen_i.
                stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                m_status = ExcelIOError.allredyOpen_i;
                return false;
            }
            // The stream is disposed even if the ExcelPackage constructor throws on an invalid
            // file.
            using (stream)
            using (ExcelPackage package = new ExcelPackage(stream))
            {
                foreach (ExcelWorksheet sheet in package.Workbook.Worksheets)
                {
                    // A sheet with no used cells has a null Dimension and adds no table. A
                    // workbook whose sheets are all empty therefore ends with noSheet_i.
                    if (sheet.Dimension == null)
                        continue;
                    DataTable table = new DataTable(sheet.Name);
                    // If the used range ends at column D, cols = 4, and the four columns are named
                    // from the displayed text of row 1. DataTable rejects duplicate column names,
                    // so two identical headers make Columns.Add throw.
                    int cols = sheet.Dimension.End.Column;
                    for (int c = 1; c <= cols; c++)
                        table.Columns.Add(sheet.Cells[1, c].Text);
                    // If the used range ends at row 10, rows 2 to 10 become 9 data rows. Every
                    // cell is stored as its formatted display text, so numbers arrive as strings.
                    for (int r = 2; r <= sheet.Dimension.End.Row; r++)
                    {
                        DataRow row = table.NewRow();
                        for (int c = 1; c <= cols; c++)
                            row[c - 1] = sheet.Cells[r, c].Text;
                        table.Rows.Add(row);
                    }
                    ds.Tables.Add(table);
                }
            }
            if (ds.Tables.Count == 0)
            {
                m_status = ExcelIOError.noSheet_i;
                return false;
            }
            // The adapter receives the whole set only after every sheet has been read.
            paramterData.Update(ds);
            m_status = ExcelIOError.success;
            return true;
        }

        /// <summary>
        /// Fills a set from the adapter and writes each table to a worksheet of its name (only the
        /// first one with oneSheetOnly); an existing file is kept when doNotOverwriteData is set.
        /// </summary>
        public virtual bool exportData(CRevExcelExportOptions opt, IDataAdapter paramterData)
        {
            m_status = ExcelIOError.notsuccess;
            // The FileInfo constructor throws on a null or empty targetPath before any status
            // other than notsuccess is set.
            FileInfo file = new FileInfo(opt.targetPath);
            if (file.Exists && opt.doNotOverwriteData)
            {
                m_status = ExcelIOError.fileExist_e;
                return false;
            }
            DataSet ds = new DataSet();
            // Fill runs before the existing file is deleted, so an empty result or a Fill
            // exception leaves the old file in place.
            paramterData.Fill(ds);
            if (ds.Tables.Count == 0)
            {
                m_status = ExcelIOError.noSheet_e;
                return false;
            }
            // Deleting first makes the package start with an empty workbook; otherwise EPPlus
            // would open the existing file and add sheets next to its old ones.
            if (file.Exists)
                file.Delete();
            using (ExcelPackage package = new ExcelPackage(file))
            {
                foreach (DataTable table in ds.Tables)
                {
                    ExcelWorksheet sheet = package.Workbook.Worksheets.Add(table.TableName);
                    // With the header flag set, the column names go to row 1 and the data starts
                    // at row 2, matching what importData expects.
                    sheet.Cells[1, 1].LoadFromDataTable(table, true);
                    if (!string.IsNullOrEmpty(opt.numberFormat) && sheet.Dimension != null)
                        sheet.Cells[sheet.Dimension.Address].Style.Numberformat.Format = opt.numberFormat;
                    // Only the first table in the set is written; the others are ignored.
                    if (opt.oneSheetOnly)
                        break;
                }
                package.Save();
            }
            m_status = ExcelIOError.success;
            return true;
        }
    } // CRevExcelImportExport
}
