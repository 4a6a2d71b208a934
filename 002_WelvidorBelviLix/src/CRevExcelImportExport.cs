using Welvidor.BelviLix.Export;
using Welvidor.BelviLix.Import;

namespace Welvidor.BelviLix
{
    public class CRevExcelImportExport : IRevExcelImportExport
    {
        private ExcelIOError m_status;

        /// <summary>
        /// The status starts as not successful until an import or export updates it.
        /// </summary>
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
    } // CRevExcelImportExport
}
