using System.Data;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Holds the data table and counters of a synchronization data update.
    /// </summary>
    public class CRevSynchDataUpdateInfo
    {
        /// <summary>
        /// The counters are stored as passed in; nothing checks them against the rows of the table.
        /// </summary>
        public CRevSynchDataUpdateInfo(DataTable dt, int errorCount, int changedCount, int unChangedCount)
        {
            dataTable = dt;
            this.errorCount = errorCount;
            this.changedCount = changedCount;
            this.unChangedCount = unChangedCount;
        }
        public DataTable dataTable { get; set; }
        public int errorCount { get; set; }
        public int changedCount { get; set; }
        public int unChangedCount { get; set; }
    }
}
