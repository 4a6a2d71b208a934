using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix.Element;
using Welvidor.BelviLix.Material;
using Welvidor.BelviLix.Unit;
using Welvidor.BelviLix.Unit.ForgeSupport;

namespace Welvidor.BelviLix {
    public class CRevParameterMergeUtils
    {
        /// <summary>
        /// Shared by all instances as a static.
        /// </summary>
        static List<CRevCategory> sm_hostCats;
    }
}
