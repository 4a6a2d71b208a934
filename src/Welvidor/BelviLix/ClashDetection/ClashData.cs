using System.Collections.Generic;
using System.Drawing;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ClashDetection
{
    /// <summary>
    /// One detected clash: its status and type, the clashing elements (unique id to project id),
    /// where it is and an optional snapshot.
    /// </summary>
    public class ClashData
    {
        public ClashData()
        {
            clashElementIds = new Dictionary<string, string>();
        }

        public ClashStatus status { get; set; }

        public ClashType type { get; set; }

        public Dictionary<string, string> clashElementIds { get; set; }

        public XYZ position { get; set; }

        public Image image { get; set; }
    }
}
