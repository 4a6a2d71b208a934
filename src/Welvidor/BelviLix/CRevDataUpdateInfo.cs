/*
 * Carries the result of a data update: counts of changed elements, unchanged elements and errors,
 * plus a DataTable with per-element detail. Every member is a plain get/set pair with no checks,
 * so counts can go negative and the table can be null.
 */
using System.Data;

namespace Welvidor.BelviLix
{
    public class CRevDataUpdateInfo
    {
        public int changedElements
        {
            get
            {
                int result = m_changedElements;
                return result;
            }
            set
            {
                m_changedElements = value;
            }
        }
        public int unChangedElements
        {
            get
            {
                int result = m_unChangedElements;
                return result;
            }
            set
            {
                m_unChangedElements = value;
            }
        }
        public int errors
        {
            get
            {
                int result = m_errors;
                return result;
            }
            set
            {
                m_errors = value;
            }
        }
        public DataTable updateInfoTable
        {
            get
            {
                DataTable result = m_updateInfoTable;
                return result;
            }
            set
            {
                m_updateInfoTable = value;
            }
        }
        /// <summary>
        /// All three counters start at zero; the table is left null until someone assigns it.
        /// </summary>
        public CRevDataUpdateInfo()
        {
            changedElements = 0;
            unChangedElements = 0;
            errors = 0;
        }
        private int m_changedElements;
        private int m_unChangedElements;
        private int m_errors;
        private DataTable m_updateInfoTable;
    }


}
