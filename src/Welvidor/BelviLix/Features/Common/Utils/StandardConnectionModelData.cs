using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.Features.Common.Utils
{
    /// <summary>
    /// What the standard connection dialog starts from and hands back: the preferred junction, the
    /// junctions not offered and the connection angles.
    /// </summary>
    public class StandardConnectionModelData
    {
        public bool IsMultiStandardConnection { get; set; }

        public PreferredJunctionType JunctionType { get; set; }

        public bool DisableTap { get; set; }

        public bool DisableTee { get; set; }

        public List<AnglePair> Angles { get; set; } = new List<AnglePair>();
    }
}
