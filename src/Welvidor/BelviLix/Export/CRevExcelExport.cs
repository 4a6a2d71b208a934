/*
 * Holds only an export status, set to notsuccess in the constructor and exposed read-only through
 * status.
 */
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Import;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix.Export
{
    public class CRevExcelExport
    {
        private ExcelIOError m_status;

        public CRevExcelExport()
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
    } // CRevExcelExport
}
