using System.Collections.Generic;

namespace Welvidor.BelviLix.ClashDetection
{
    /// <summary>
    /// The clashes of a clash detection run and how their BCF report is to be opened.
    /// </summary>
    public class ClashCommandData
    {
        public ClashCommandData()
        {
            clashes = new List<ClashData>();
        }

        public ReportOpeningMethod reportOpeningMethod { get; set; }

        public List<ClashData> clashes { get; set; }
    }
}
