/*
 * Holds only an import status, set to notsuccess in the constructor and exposed read-only through
 * status.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;

using Autodesk.Revit.DB;
using Welvidor.BelviLix.Export;

namespace Welvidor.BelviLix.Import
{
    public class CRevExcelImport
    {
        private ExcelIOError m_status;

        public CRevExcelImport()
        {
            m_status = ExcelIOError.notsuccess;
        }

        public ExcelIOError status
        {
            get
            {
                return m_status;
            }
        }
    } // CRevExcelImport
}
