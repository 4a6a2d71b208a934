/*
 * Declares only a private static list of host categories.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix {
    public class CRevParameterMergeUtils
    {
        static List<CRevCategory> sm_hostCats;
    }
}
